/*
 * Before the screen material is used, computes (1 - factor) times the screen size on each axis
 * from _FactorX and _FactorY, and sets the sizes and their halves on the material. Example: factor
 * 0.75 at width 1920 gives 480 and 240.
 */
using UnityEngine;

public class postprocessMosaicPreambuable : MonoBehaviour, CustomMaterialOnScreen.IPreambuable
{
    float calculatedSizeX, calculatedSizeY;

    public void Preambule(CustomMaterialOnScreen cmos)
    {
		calculatedSizeX = (1f - (float)cmos.GetMaterialProperty("_FactorX").GetValue()) * Screen.width;
		calculatedSizeY = (1f - (float)cmos.GetMaterialProperty("_FactorY").GetValue()) * Screen.height;

		cmos.Material.SetFloat("_CalculatedSizeX", calculatedSizeX);
		cmos.Material.SetFloat("_CalculatedSizeY", calculatedSizeY);
		cmos.Material.SetFloat("_CalculatedHalfX", calculatedSizeX * 0.5f);
		cmos.Material.SetFloat("_CalculatedHalfY", calculatedSizeY * 0.5f);
	}
}
