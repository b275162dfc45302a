/*
 * Recolors four light grid objects by fading them out, giving all four the same one of four
 * materials, and fading them back in. FadeOutGridColor is a coroutine, so callers must run it
 * through StartCoroutine. After a one-second wait it calls FadeInGridColor, which picks the
 * material and plays the fade-in animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LightGridColor : MonoBehaviour {
	public GameObject lightGrid1;
	public GameObject lightGrid2;
	public GameObject lightGrid3;
	public GameObject lightGrid4;	
	public Material lightGridBlue;
	public Material lightGridGreen;
	public Material lightGridRed;
	public Material lightGridPurple;

	// Use this for initialization
	public void Start ()
	{
	}
	
	// Update is called once per frame
	public void Update ()
	{
	}

	public IEnumerator FadeOutGridColor(string newColor)
	{
		// Each grid needs an Animation component with clips named FadeOutGrid and FadeInGrid.
		lightGrid1.animation.Play("FadeOutGrid");
		lightGrid2.animation.Play("FadeOutGrid");
		lightGrid3.animation.Play("FadeOutGrid");
		lightGrid4.animation.Play("FadeOutGrid");

		// Waits one second so the fade-out plays before the material is swapped.
		yield return new WaitForSeconds(1.0f);

		FadeInGridColor(newColor);
   	}

	private void FadeInGridColor(string newColor)
	{
		//Change the rendered material on the light grids based on the requested color
		switch (newColor)
		{
			case "red":
				lightGrid1.renderer.material = lightGridRed;
				lightGrid2.renderer.material = lightGridRed;
				lightGrid3.renderer.material = lightGridRed;
				lightGrid4.renderer.material = lightGridRed;
				break;
			case "blue":
				lightGrid1.renderer.material = lightGridBlue;
				lightGrid2.renderer.material = lightGridBlue;
				lightGrid3.renderer.material = lightGridBlue;
				lightGrid4.renderer.material = lightGridBlue;
				break;
			case "purple":
				lightGrid1.renderer.material = lightGridPurple;
				lightGrid2.renderer.material = lightGridPurple;
				lightGrid3.renderer.material = lightGridPurple;
				lightGrid4.renderer.material = lightGridPurple;
				break;
			case "green":
				lightGrid1.renderer.material = lightGridGreen;
				lightGrid2.renderer.material = lightGridGreen;
				lightGrid3.renderer.material = lightGridGreen;
				lightGrid4.renderer.material = lightGridGreen;
				break;
			// Any other string, including null or a different case such as "Red", falls back to
			// blue, the same as "blue".
			default:
				lightGrid1.renderer.material = lightGridBlue;
				lightGrid2.renderer.material = lightGridBlue;
				lightGrid3.renderer.material = lightGridBlue;
				lightGrid4.renderer.material = lightGridBlue;
				break;
		}

		// The fade-in starts only after the material is set, so the grids reappear in the new
		// color.
		lightGrid1.animation.Play("FadeInGrid");
		lightGrid2.animation.Play("FadeInGrid");
		lightGrid3.animation.Play("FadeInGrid");
		lightGrid4.animation.Play("FadeInGrid");
	}
}
