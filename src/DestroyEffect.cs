using UnityEngine;


/// <summary>
/// 一定時間後に自分自身を削除する
/// </summary>
public class DestroyEffect : MonoBehaviour
{
	/// <summary>
	/// Lifetime in seconds; set it before Awake runs, since the timer is armed there once.
	/// </summary>
	public float	deadTime;

	private void Awake()
	{
		Destroy(gameObject, deadTime);	// 指定の時間で削除
	}
}
