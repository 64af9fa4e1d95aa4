/*
 * Identifies an area by its start and end grid indices on X and Y. AreaManager uses it as the key
 * of its area and neighbour dictionaries, which is why Equals and GetHashCode compare by value
 * rather than by reference.
 */
using System;

using UnityEngine;

namespace peldador.Skyfish.AreaManagement
{
	[Serializable]
	public class AreaIdentification
	{
		#region Constants
		private const string AREA_LABEL_FORMAT = "X({0}:{1}) - Y({2}:{3})";
		
		/// <summary>
		/// These hold the names of the serialized index fields below. A constant must be changed
		/// together with its field if the field is renamed.
		/// </summary>
		private const string X_START_INDEX_FIELD_NAME = "_xStartIndex";
		private const string X_END_INDEX_FIELD_NAME = "_xEndIndex";
		private const string Y_START_INDEX_FIELD_NAME = "_yStartIndex";
		private const string Y_END_INDEX_FIELD_NAME = "_yEndIndex";
		#endregion

		#region Private fields
		[SerializeField]
		private int _xStartIndex;
		
		[SerializeField]
		private int _xEndIndex;
		
		[SerializeField]
		private int _yStartIndex;
		
		[SerializeField]
		private int _yEndIndex;
		
		/// <summary>
		/// Filled on the first GetHashCode call and reused for every later call.
		/// </summary>
		private int? mCachedHashCode;
		#endregion

		#region Constructors
		public AreaIdentification(int xStartIndex, int xEndIndex, int yStartIndex, int yEndIndex)
		{
			_xStartIndex = xStartIndex;
			_xEndIndex = xEndIndex;
			_yStartIndex = yStartIndex;
			_yEndIndex = yEndIndex;
		}
		#endregion

		#region Properties
		public int XStartIndex
		{
			get { return _xStartIndex; }
		}

		public int XEndIndex
		{
			get { return _xEndIndex; }
		}
		
		public int YStartIndex
		{
			get { return _yStartIndex; }
		}
		
		public int YEndIndex
		{
			get { return _yEndIndex; }
		}
		#endregion

		#region Public methods
		public override int GetHashCode()
		{
			if (!mCachedHashCode.HasValue)
			{
				// The digits are joined without separators. For example, (1,23,4,5) and (12,3,4,5)
				// both produce "12345" and share a hash, while Equals still tells them apart.
				var hashCodeString = XStartIndex.ToString() + XEndIndex.ToString() + YStartIndex.ToString() + YEndIndex.ToString();
				mCachedHashCode = hashCodeString.GetHashCode();
			}
			return mCachedHashCode.Value;
		}

		public override bool Equals(object obj)
		{
			// Only another AreaIdentification with all four indices equal compares equal. Null and
			// objects of other types give false.
			if (obj is AreaIdentification)
			{
				var otherAreaIdentification = (AreaIdentification)obj;
				return XStartIndex == otherAreaIdentification.XStartIndex && XEndIndex == otherAreaIdentification.XEndIndex && YStartIndex == otherAreaIdentification.YStartIndex && YEndIndex == otherAreaIdentification.YEndIndex;
			}
			return false;
		}
		
		public override string ToString()
		{
			// For example, indices 1, 3, 2, 4 format as "X(1:3) - Y(2:4)".
			var result = string.Format(AREA_LABEL_FORMAT, XStartIndex, XEndIndex, YStartIndex, YEndIndex);
			return result;
		}
		#endregion
	}
}
