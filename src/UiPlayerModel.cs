/*
 * Keeps a UI player model in step with the human player. Each frame it sets the look animation
 * flag and shows catcher gear only for catchers. On request, it loads the uniform and number
 * textures through UiAssetCache and applies them, with the player's skin tone, to the model's
 * materials.
 */
using System.Collections.Generic;
using UnityEngine;
using ObjectPersistence;
using System.Linq;

public class UiPlayerModel : MonoBehaviour
{
	[SerializeField]
	private GameObject catcherGeometry;

	[SerializeField]
	private Animator animator;

	[SerializeField]	//rely on image list by association for now
	private List<Texture2D> skinTones = new List<Texture2D>();

	private void Update()
	{
		if (CYVERAGameState.Instance == null || CYVERAGameState.Instance.HumanPlayer == null)
		{
			return;
		}
		
		animator.SetBool("lookLeft", true);

		// Toggles only on a mismatch, so SetActive is not called every frame.
		if (CYVERAGameState.Instance.HumanPlayer.Role == PlayerRole.Catcher && !this.catcherGeometry.activeSelf)
        {
            this.catcherGeometry.SetActive(true);
        }
        else if (CYVERAGameState.Instance.HumanPlayer.Role != PlayerRole.Catcher && this.catcherGeometry.activeSelf)
        {
            this.catcherGeometry.SetActive(false);
        }
	}

	public void LoadKitForTeam(ObjectPersistence.ITeam team, bool home)
    {
		// Loads the kit for the given team and home flag; later plain CachePlayerUniform calls go
		// back to the player's own team at home.
		UiAssetCache.CachePlayerUniformAsTeam(team, home);

		var player = CYVERAGameState.Instance.HumanPlayer;
		// Tone's numeric value indexes skinTones, so the list order must match the tone values.
		this.SetPlayerTextures(this.gameObject, UiAssetCache.PlayerUniformTexture, UiAssetCache.PlayerNumberTexture, this.skinTones[(int)player.Tone]);
	}

	public void LoadKit()
    {
		if (CYVERAGameState.Instance == null || CYVERAGameState.Instance.HumanPlayer == null)
		{
			return;
		}

		UiAssetCache.CachePlayerUniform();
		
		var player = CYVERAGameState.Instance.HumanPlayer;
		this.SetPlayerTextures(this.gameObject, UiAssetCache.PlayerUniformTexture, UiAssetCache.PlayerNumberTexture, this.skinTones[(int)player.Tone]);
	}

	private void SetPlayerTextures(GameObject go, Texture uniform, Texture number, Texture skintone)
	{
		foreach (var material in go.GetComponentsInChildren<Renderer>().SelectMany(x => this.getMaterial(x)))
        {
            // Only materials named Jersey or Skintone reach here, so the else branch covers skin
            // materials alone.
            if (material.name.StartsWith("Jersey"))
            {
                material.mainTexture = uniform;
                material.SetTexture("_DecalTex", number);
            }
            else
            {
                material.mainTexture = skintone;
            }
        }
    }

	private IEnumerable<Material> getMaterial(Renderer renderer)
    {
        return renderer.materials.Where(x => x.name.StartsWith("Jersey") || x.name.StartsWith("Skintone"));       
    }
}
