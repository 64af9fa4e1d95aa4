using UnityEngine;

namespace peldador.Utils.Text
{
    /// <summary>
    /// The formatting a text mesh was laid out with: its scale, its character room and the width its
    /// text took. Text written later is fitted back into that width.
    /// </summary>
    public class TextMeshFormatTemplate
    {
        public Vector3 Scale { get; private set; }
        public int MaxChars { get; private set; }
        public float Width { get; private set; }

        public TextMeshFormatTemplate(Vector3 scale, int maxChars, float width)
        {
            Scale = scale;
            MaxChars = maxChars;
            Width = width;
        }
    }

    /// <summary>
    /// Writes text on a text mesh following a template: the template's scale, enough characters for the
    /// text, and the scale shrunk so the text is no wider than the template's width.
    /// </summary>
    public static class TextMeshFormatter
    {
        public static TextMeshFormatTemplate GetTemplate(ITextMesh textMesh)
        {
            return new TextMeshFormatTemplate(textMesh.Scale, textMesh.MaxChars, textMesh.GetEstimatedMeshBoundsForString(textMesh.Text).size.x);
        }

        public static string FormatTextMeshFollowingTemplate(ITextMesh textMesh, string text)
        {
            return FormatTextMeshFollowingTemplate(textMesh, text, GetTemplate(textMesh));
        }

        /// <summary>
        /// With fitToCurrentWidth, the mesh as it is now is the template; otherwise the text is written as it comes.
        /// </summary>
        public static string FormatTextMeshFollowingTemplate(ITextMesh textMesh, string text, bool fitToCurrentWidth)
        {
            if (fitToCurrentWidth)
            {
                return FormatTextMeshFollowingTemplate(textMesh, text);
            }
            textMesh.MaxChars = Mathf.Max(textMesh.MaxChars, text.Length);
            textMesh.Text = text;
            return text;
        }

        public static string FormatTextMeshFollowingTemplate(ITextMesh textMesh, string text, TextMeshFormatTemplate template)
        {
            textMesh.Scale = template.Scale;
            textMesh.MaxChars = Mathf.Max(template.MaxChars, text.Length);
            float width = textMesh.GetEstimatedMeshBoundsForString(text).size.x;
            if (template.Width > 0f && width > template.Width)
            {
                textMesh.Scale = template.Scale * (template.Width / width);
            }
            textMesh.Text = text;
            return text;
        }
    }
}
