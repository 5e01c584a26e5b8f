/*
 * Collects models under a shared Models object and keeps the model viewport's enabled state
 * matching this component. setModel parents each model there and stacks it 100 units apart on Y.
 * RemoveModel is empty here and runs on destroy.
 */
using UnityEngine;

public class AbstractModelDrawer : MonoBehaviour
{
    public WidgetViewport ModelViewport;

	//----------------------------------------------------------------
	private GameObject models;
	
	//----------------------------------------------------------------
    // コンポーネントの有無
	public void SetEnabled(bool enabled)
	{
		this.enabled = enabled;
		if (ModelViewport != null) {
			ModelViewport.enabled = enabled;
		}
	}
	
	private void OnEnable()
	{
		if (ModelViewport != null) {
			ModelViewport.enabled = true;
		}
	}
	
	private void OnDisable()
	{
		if (ModelViewport != null) {
			ModelViewport.enabled = false;
		}
	}
	
    private void OnDestroy()
    {
        RemoveModel();
    }

    //----------------------------------------------------------------
    // カメラのターゲットをセット
    public void SetCameraTarget(Transform target)
    {
        if (ModelViewport != null) {
            ModelViewport.CurrentTarget = target;
        }
    }

    protected virtual void setModel(GameObject model)
    {
        if (model != null) {
            // シーンのカメラの後ろに配置
            if (models == null) {
                // The Models object is found by name or created at GameSystem.SubspacePosition2,
                // then cached for later calls.
                GameObject obj = GameObject.Find("Models");
                if (obj == null) {
                    obj = new GameObject("Models");
                    obj.transform.position = GameSystem.SubspacePosition2;
                }
                models = obj;
            }
            model.transform.parent = models.transform;
            // ベースの yオフセット位置から重ならないように Y方向 に配置する。

            Vector3 localPosition = Vector3.zero;
            int index = 0;
            // Rescans from the first child after each bump until no child shares the Y. Example:
            // children at 0 and 100 move it to 100, then 200. The model is already a child, so its
            // own local Y is compared too.
            while (index < models.transform.childCount) {
                Transform child = models.transform.GetChild(index);
                if (child != null) {
                    if (localPosition.y == child.localPosition.y) {
                        localPosition.y += 100f;
                        index = 0;
                        continue;
                    }
                }
                index++;
            }
            model.transform.localPosition = localPosition;
        }
    }
	public virtual void RemoveModel()
	{
	}
}
