using UnityEngine;

// セーブ中のゲージ
public class SaveGaugePanel : AbstractPanel
{
	/// <summary>
	/// Shows the progress of GameSystem's save (StepSaving, 0 to 1) while it runs. Finish fills the
	/// gauge and closes the panel once the gauge has reached the end.
	/// </summary>

	// ゲージ
	public AbstractGauge Gauge;

	// サーバーへのセーブのときだけ表示するもの
	public GameObject ServerObject;

	// 終了待ち
	private bool isFinish = false;

	public void Initialize(bool isServer)
	{
		base.initialize();
		isFinish = false;
		if (ServerObject != null) {
			ServerObject.SetActive(isServer);
		}
		if (Gauge != null) {
			Gauge.Empty(false);
		}
	}

	// The mask is clear: the gauge only shows the save, the screen stays visible.
	protected override void addMaskCollider()
	{
		addMaskColliderClear();
	}

	private void Update()
	{
		updateFade();
		if (isFinish) {
			// Closes after the fill animation ends.
			if (Gauge == null || !Gauge.IsAnimation) {
				Close();
			}
		}
		else if (Gauge != null && GameSystem.Instance != null) {
			Gauge.SetValue(GameSystem.Instance.StepSaving, 1f);
		}
	}

	// セーブ終了
	public void Finish()
	{
		if (!isFinish) {
			isFinish = true;
			if (Gauge != null) {
				Gauge.Full(true);
			}
		}
	}
}
