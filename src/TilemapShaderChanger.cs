/*
 * Switches the shader of every renderer under a tk2d tilemap's render data to the play shader at
 * start, and back to the editor shader on quit. It also copies this object's layer onto all
 * render-data children.
 */
using peldador.Utils;


using UnityEngine;

public class TilemapShaderChanger : MonoBehaviour {
	#region Constants
	
	private readonly string TILEMAP_PLAY_SHADER_PATH = "tk2d/BlendVertexColor";
	private readonly string TILEMAP_EDITOR_SHADER_PATH = "Unlit/Transparent Cutout Mod";
	
	#endregion

    private void Start() {
        SetShader(TILEMAP_PLAY_SHADER_PATH);
    }

    /// <summary>
    /// Editing sharedMaterial changes the material asset itself, and in the editor that change
    /// outlasts play mode, so the editor shader is restored here.
    /// </summary>
    private void OnApplicationQuit() {
        SetShader(TILEMAP_EDITOR_SHADER_PATH);
    }

    private void SetShader(string shaderPath) {
        tk2dTileMap vTileMap = GetComponent<tk2dTileMap>();
        if (vTileMap != null) {
            GameObject vRenderData = vTileMap.renderData;
            Shader vShader = Shader.Find(shaderPath);
            vRenderData.GetComponentsInChildren<Renderer>().ForEach(delegate(Renderer renderer) {
                renderer.sharedMaterial.shader = vShader;
            });

            // Reaplica a layer da tilemap em todos os seus filhos
            vRenderData.transform.GetChildrenRecursively().ForEach(delegate(Transform child) {
                child.gameObject.layer = gameObject.layer;
            });
        }
    }
}
