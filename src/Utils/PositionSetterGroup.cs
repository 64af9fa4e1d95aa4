using UnityEngine;

namespace peldador.Utils
{
    /// <summary>
    /// Moves a set of objects to positions given relative to a shared reference transform.
    /// </summary>
    public class PositionSetterGroup : MonoBehaviour
    {
        #region Editable Properties

        [SerializeField]
        private ObjectAndPosition[] _objectAndPositions;

        #endregion

        /// <summary>
        /// Retorna os <see cref="ObjectAndPosition"/>
        /// </summary>
        public ObjectAndPosition[] ObjectAndPositions
        {
            get { return this._objectAndPositions; }
        }

        /// <summary>
        /// Retorna o <see cref="Transform"/> de referência desse grupo. Logo, caso o transform tenha filhos, os pais do mesmo serão retornados. Caso
        /// contrário, o mesmo transform será retornado. Logo, basicamente, dois níveis de hierarquia são considerados, os filhos,
        /// (os quais sãobasicamente o grupo relativo em questão) e o pai de todos.
        /// </summary>
        public Transform ReferenceTransform
        {
            // Uses the grandparent when there is one, and otherwise the parent. The group must
            // have a parent, or reading reference.parent throws.
            get
            {
                Transform reference = this.transform.parent;
                if (reference.parent != null)
                {
                    reference = reference.parent;
                }
                return reference;
            }
        }

        /// <summary>
        /// Seta as posições dos objetos partindo do pressuposto de que todos os gameObjects desse grupo são filhos do mesmo pai.
        /// </summary>
        public void SetObjectPositions()
        {
            // A null array does nothing, but each entry must have a GameObject assigned.
            if (this.ObjectAndPositions != null)
            {
                foreach (var objectAndPosition in this.ObjectAndPositions)
                {
                    // Converts the stored local point to world space using the reference
                    // transform's position, rotation and scale.
                    objectAndPosition.GameObject.transform.position =
                        this.ReferenceTransform.TransformPoint(objectAndPosition.Position);
                }
            }
        }
    }
}
