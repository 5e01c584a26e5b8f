/*
 * Spins this object about world y by 0.1 degrees per rendered frame, so speed follows frame rate.
 */
using UnityEngine;

/// <summary>
/// ターンテーブル制御スクリプト
/// </summary>
public class Turntable : MonoBehaviour
{
  private Vector3 rot;

  private void Start () {
    rot = transform.eulerAngles;
  }
  
  private void Update () {
    // 回転角度を加算
    rot.y += 0.1f;
    transform.eulerAngles = rot;
  }
}
