/*
 * Class-level attribute that records a resource path, an element count and an optional alias for a
 * poolable type.
 */
using System;

namespace peldador.Utils
{
	[AttributeUsage (AttributeTargets.Class)]
	public class PoolElementDescriptorAttribute : Attribute
	{
        private string _mPath;
        private int _mQuantity;
        private string _mAlias;

        /// <summary>
        /// Quantity defaults to 1 and alias defaults to null when they are omitted.
        /// </summary>
        public PoolElementDescriptorAttribute (string path, int quantity = 1, string alias = null)
		{
            _mPath = path;
            _mQuantity = quantity;
            _mAlias = alias;
		}

		public string Path {
			get {
				return _mPath;
			}
		}

		public int Quantity {
			get {
				return _mQuantity;
			}
		}

		public string Alias {
			get {
				return _mAlias;
			}
		}

		/// <summary>
		/// False for both a null alias and an empty alias.
		/// </summary>
		public bool HasAlias {
			get {
				return !string.IsNullOrEmpty (Alias);
			}
		}
    }
}
