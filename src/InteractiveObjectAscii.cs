/*
 * Each frame this pushes focusEffectIntensity into the _AlphaDecay property of every material on
 * the highlighted renderers. It also feeds the latched disappearing flag back into SetFocus and
 * keeps the highlight on until Used is set.
 */
using UnityEngine;

public class InteractiveObjectAscii : InteractiveObject {

    private bool disappearing = false;
    
	// Use this for initialization
	void Start () {
	
	}



	// Update is called once per frame
	void Update ()
	{
	    for ( int i = 0; i < highlightedRenderers.Count; i++ )
	    {
	        if ( highlightedRenderers[i] == null )
	            continue;

	        for ( int j = 0; j < highlightedRenderers[i].materials.Length; j++ )
	            highlightedRenderers[i].materials[j].SetFloat( "_AlphaDecay" , focusEffectIntensity );
	    }

	    SetFocus( disappearing );

	    SetHighlight( !Used );

	}

    public override void SetFocus(bool focus)
    {
        if (focus)
            disappearing = true;
    	// Focus raises intensity by 0.05 per unscaled second, so going from 0 to 1 takes 20
    	// seconds; without focus the change is zero. Activate jumps straight to 1.
    	focusEffectIntensity += focus ? Time.unscaledDeltaTime * 0.05f : - Time.unscaledDeltaTime * 0.00f;
    	focusEffectIntensity = Mathf.Clamp01 (focusEffectIntensity);



    }

    public override void Activate()
    {
        Used = true;
        focusEffectIntensity = 1f;
    }
}
