/*
 * Gives each listed renderer its own copies of its materials at Start, then pushes the public
 * Color into every copied material's "_Color" property whenever the value changes. Start must run
 * before Update can take effect, since Update only walks the arrays that Start collected.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaterialColorChanger : MonoBehaviour
{
    public MeshRenderer[] Renderers;
    public Color Color = Color.white;
    private Color currentColor = Color.white;
    private List<Material[]> materialList = new List<Material[]>();

    private void Start()
    {
        if (Renderers != null && Renderers.Length > 0)
        {
            for (int i = 0; i < Renderers.Length; i++)
            {
                Material[] materials = Renderers[i].materials;
                for (int j = 0; j < materials.Length; j++)
                {
                    // The renderers get copies rather than the originals, so recolouring one
                    // object does not change other objects that share the same material asset.
                    materials[j] = new Material(materials[j]);
                }
                Renderers[i].materials = materials;
                // The same arrays that were assigned back to the renderer are kept here, so Update
                // edits the materials actually in use.
                materialList.Add(materials);
            }
        }
    }

    private void Update()
    {
        // Comparing against currentColor means SetColor runs only on the frame the colour changes,
        // not every frame.
        if (Renderers != null && Renderers.Length > 0 && Color != currentColor)
        {
            currentColor = Color;
            foreach (Material[] materials in materialList)
            {
                foreach (Material material in materials)
                {
                    material.SetColor("_Color", Color);
                }
            }
        }
    }
}
