/*
 * Swaps the material on every listed renderer and restores the originals whenever the component is
 * enabled again. The first OnEnable records each renderer's material; later enables write them
 * back by index, so rendererList must keep its order and length.
 */
using UnityEngine;
using System.Collections.Generic;


public class ParticleMaterialChanger : MonoBehaviour
{
    #region Fields
    private bool inited = false;

    public List<Renderer> rendererList;
    private List<Material> originalMaterials;
    #endregion

    #region Methods

    private void Start()
    {
    }

    private void OnEnable()
    {
        if (!inited)
        {
            inited = true;
            originalMaterials = new List<Material>();
            for (int i = 0; i < rendererList.Count; i++)
            {
                // Reading .material creates a per-renderer instance, so the recorded original is
                // that instance.
                originalMaterials.Add(rendererList[i].GetComponent<Renderer>().material);
            }
        }
        else
        {
            for (int i = 0; i < rendererList.Count; i++)
            {
                rendererList[i].GetComponent<Renderer>().material = originalMaterials[i];
            }
        }
    }

    public void MassChangeMaterialTo(Material m)
    {
        for (int i = 0; i < rendererList.Count; i++)
        {
            rendererList[i].GetComponent<Renderer>().material = m;
        }
    }

    #region Old but sometimes used

    private void Update()
    {
    }

    #endregion
    #endregion
}
