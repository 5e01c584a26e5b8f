/*
 * Turns touch events into a virtual stick. Touch-down shows the background sprite at the finger,
 * moves make the foreground follow the finger within a circle, and lift or cancel hides the stick.
 * Position holds the offset divided per axis by the circle radius, so each axis runs from -1 to 1,
 * and it is zero while the stick is hidden.
 */
using UnityEngine;

public class VirtualJoyStick : MonoBehaviour {
  public UISprite JoyStickBackGround;
  public UISprite JoyStickForeGround;

  private Camera guiCamera;

  private Vector2 position;
  public Vector2 Position { get { return position; } }

  public bool IsActive { get { return JoyStickBackGround != null && JoyStickBackGround.gameObject.activeSelf; } }
  public bool IsMoving { get { return position.x != 0 && position.y != 0; } }

  /// <summary>
  /// Radius of the allowed circle as a fraction of the background height; a height of 100 gives a
  /// radius of 55.
  /// </summary>
  const float maxRadiusRate = 0.55f;
  private float maxRadius = 0f;

  void Awake () {
    position = Vector2.zero;

    if (JoyStickBackGround != null) {
      JoyStickBackGround.gameObject.SetActive(false);
      maxRadius = JoyStickBackGround.height * maxRadiusRate;
    }
    if (JoyStickForeGround != null) {
      JoyStickForeGround.gameObject.SetActive(true);
    }

    guiCamera = AbstractRoot.Find().Camera;
  }

  public void TouchEvent (Vector2 touchPosition, TouchPhase touchPhase) {
    var basePosition = guiCamera.ScreenToWorldPoint(touchPosition);

    // タッチダウン：ジョイスティックの位置設定
    if (touchPhase == TouchPhase.Began) {
      JoyStickBackGround.gameObject.SetActive(true);
      JoyStickBackGround.transform.position = basePosition;
      JoyStickForeGround.transform.position = Vector3.zero;
    }
    // タッチアップ/タッチキャンセル：ジョイスティックを非表示にする
    else if (touchPhase == TouchPhase.Ended || touchPhase == TouchPhase.Canceled) {
      Hide();
    }
    // After Hide the stick is inactive, so Position stays zero for ended or cancelled touches.
    if (!IsActive) return;

    JoyStickForeGround.transform.position = basePosition;
    // Example with radius 55: a finger at local (110, 0) is pulled back to (55, 0) along the same
    // angle, giving Position (1, 0); one at (30, 40) lies 50 away and stays put, giving about
    // (0.55, 0.73).
    var dis = Vector3.Distance(Vector3.zero, JoyStickForeGround.transform.localPosition);  // 移動した距離
    // 一定距離以上は動かない
    if (dis > maxRadius) {
      // 移動した角度
      var radian = calcRadian(Vector3.zero, JoyStickForeGround.transform.localPosition);
      var pos = Vector3.zero;
      // 距離、角度から座標算出
      pos.x = (float)(maxRadius * Mathf.Cos(radian));
      pos.y = (float)(maxRadius * Mathf.Sin(radian));
      JoyStickForeGround.transform.localPosition = pos;
    }

    float jX = JoyStickForeGround.transform.localPosition.x;
    // The radius check keeps the result at zero instead of dividing by a zero radius.
    jX = jX == 0.0f || maxRadius == 0.0f ? 0.0f : jX / maxRadius;
    float jY = JoyStickForeGround.transform.localPosition.y;
    jY = jY == 0.0f || maxRadius == 0.0f ? 0.0f : jY / maxRadius;
    position = new Vector2(jX, jY);
  }

  public void Hide () {
    JoyStickBackGround.gameObject.SetActive(false);
    position = Vector2.zero;
  }

  // 2点の角度から向きを計算
  private float calcRadian(Vector3 from, Vector3 to) {
    float dX = to.x - from.x;
    float dY = to.y - from.y;
    float radian = Mathf.Atan2(dY, dX);

    return radian;
  }
}
