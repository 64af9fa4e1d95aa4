using UnityEngine;

namespace peldador.Utils
{
    /// <summary>
    /// Text mesh whose text, scale and character limit can be adjusted so that a text fits.
    /// </summary>
    public interface ITextMesh
    {
        string Text { get; set; }

        Vector3 Scale { get; set; }

        int MaxChars { get; set; }

        /// <summary>
        /// Estimated size of the text in world units if it were shown.
        /// </summary>
        Bounds GetEstimatedMeshBoundsForString(string text);
    }
}
