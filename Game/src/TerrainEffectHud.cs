using UnityEngine;

/// <summary>
/// The battle's terrain effect icon and its description panel, which opens and closes in turn.
/// </summary>
public class TerrainEffectHud : MonoBehaviour
{
	public TerrainEffect terrainEffect;
	public UISprite icon;
	public GameObject descriptionContainer;
	public UILabel nameLabel;
	public UILabel descriptionLabel;

	void Start()
	{
		icon.spriteName = terrainEffect.IconName;
	}

	public void ToggleDescriptionContainer()
	{
		nameLabel.text = terrainEffect.EffectName;
		descriptionLabel.text = terrainEffect.EffectDescription;
		descriptionContainer.SetActive(!descriptionContainer.activeSelf);
	}
}
