/*
 * Loads an interior prefab asynchronously and sets it on a display stand inside a model viewport,
 * with everything on layer 16 so the viewport renders it. Initialize clears any previous model and
 * display, spawns a fresh display, and then requests the prefab. loadPrefabFinished instantiates
 * the prefab and parents it under the display child named after the interior type plus "Target".
 * It then points the viewport at the display and calls the optional loaded callback.
 */
using System;
using UnityEngine;

public class InteriorModelDrawer : AbstractModelDrawer
{
    GameObject model;
    GameObject display;
    MasterInterior interior;

    public delegate void LoadedDelegate(InteriorModelDrawer modelDrawer);
    LoadedDelegate loadedDelegate;

    int layer { get { return 16; } }

    public void Initialize(MasterInterior interior, LoadedDelegate loadedDelegate = null)
    {
        // A null interior leaves the current model untouched, and without a viewport nothing is
        // loaded either.
        if (interior != null)
        {
            this.interior = interior;

            if (this.ModelViewport != null)
            {
                this.RemoveModel();

                this.display = ResourceLoad.Etc("interior_display");
                if (this.display != null)
                {
                    UnityUtility.SetLayer(this.display, this.layer);
                }

                this.loadedDelegate = loadedDelegate;
                GameSystem.Instance.AssetBundleManager.LoadInteriorPrefab(interior.PrefabName, loadPrefabFinished);
            }
        }
    }

    protected override void setModel(GameObject model)
    {
        base.setModel(model);
    }

    public override void RemoveModel()
    {
        if (this.model != null)
        {
            GameObject.Destroy(this.model);
            this.model = null;
        }

        if (this.display != null)
        {
            GameObject.Destroy(this.display);
            this.display = null;
        }
    }
    
    void loadPrefabFinished(UnityEngine.Object mainAsset)
    {
        // The this != null test uses Unity's destroyed-object check, so a drawer destroyed before
        // the load finishes ignores the result.
        if (this != null && mainAsset != null)
        {
            var go = GameObject.Instantiate(mainAsset) as GameObject;
            if (go != null)
            {
                this.model = go;

                // For example, an interior type named Chair looks for a child called ChairTarget.
                string targetName = this.interior.InteriorType.ToString() + "Target";
                var target = (this.display != null) ? this.display.transform.Find(targetName) : null;
                if (target != null)
                {
                    // The model takes the target's position and rotation but is reset to unit
                    // scale.
                    go.transform.parent = target;
                    go.transform.position = target.position;
                    go.transform.eulerAngles = target.eulerAngles;
                    go.transform.localScale = Vector3.one;
                }

                UnityUtility.SetLayer(go, this.layer);

                ModelViewport.Initialize(null, this.layer);
                ModelViewport.CurrentTarget = this.display.transform;

                if (this.loadedDelegate != null)
                {
                    this.loadedDelegate(this);
                }
            }
        }
    }
}
