/*
 * Holds a saved world location: an area id narrowed to ushort, a position and an angle stored as
 * separate floats, and a flag saying whether the position is random. Positions set through Point
 * or the full constructors clear that flag, while Random and the area-only constructor set it.
 * SaveToStream writes the fields in a fixed order, and the protected constructor behind
 * LoadFromStream reads them back in that same order.
 */
using UnityEngine;

[System.Serializable]
public class GamePoint {
    private ushort area;
    private float posX;
    private float posY;
    private float posZ;
    private bool markRandom;
    private float angleX;
    private float angleY;
    private float angleZ;

    public GamePoint(AreaName argArea) {
        // Stored as ushort; Area casts it back to AreaName.
        this.area = (ushort)(int)argArea;
        this.posX = this.posY = this.posZ = this.angleX = this.angleY = this.angleZ = 0.0f;
        // Flagged random while the position stays at zero; Random is what draws the coordinates.
        this.markRandom = true;
    }
    public GamePoint(AreaName argArea, Vector3 position, Vector3 angle) {
        this.area = (ushort)(int)argArea;
        this.posX = position.x;
        this.posY = position.y;
        this.posZ = position.z;
        this.angleX = angle.x;
        this.angleY = angle.y;
        this.angleZ = angle.z;
        this.markRandom = false;
    }
    public GamePoint(GamePoint ini) {
        this.area = (ushort)(int)ini.Area;
        // Assigning Point clears markRandom, so the copy never carries over the source's random
        // flag.
        this.Point = ini.Point;
        this.Angle = ini.Angle;
        this.markRandom = false;
    }

    /// <summary>
    /// ロードGamePointデータを作成する
    /// </summary>
    protected GamePoint() {
        // Reads the fields in exactly the order SaveToStream writes them, so a change to one must
        // be made in the other.
        this.area = SaveManager.ReadUShort();
        this.posX = SaveManager.ReadFloat();
        this.posY = SaveManager.ReadFloat();
        this.posZ = SaveManager.ReadFloat();
        this.markRandom = SaveManager.ReadBool();
        this.angleX = SaveManager.ReadFloat();
        this.angleY = SaveManager.ReadFloat();
        this.angleZ = SaveManager.ReadFloat();
    }

    public AreaName Area {
        get {
            return (AreaName)this.area;
        }
    }
    public Vector3 Point {
        get {
            return new Vector3(this.posX, this.posY, this.posZ);
        }
        set {
            this.posX = value.x;
            this.posY = value.y;
            this.posZ = value.z;
            // Any explicit position clears the random flag; setting Angle does not.
            this.markRandom = false;
        }
    }
    public bool IsRandomPoint { get { return (this.markRandom); } }

    public Vector3 Angle {
        get {
            return new Vector3(this.angleX, this.angleY, this.angleZ);
        }
        set {
            this.angleX = value.x;
            this.angleY = value.y;
            this.angleZ = value.z;
        }
    }
    public bool IsEnable {
        get {
            return AreaNameExt.IsEnable(this.Area);
        }
    }

    public bool SamePoint(GamePoint tgt) {
        // Angles are ignored. Positions match axis by axis with Mathf.Approximately, and a null
        // target gives false.
        return (tgt != null && AreaNameExt.IsEqual(this.Area, tgt.Area) && this.SamePosition(tgt.Point));
    }
    public bool SamePosition(Vector3 uPos) {
        if (Mathf.Approximately(this.posX, uPos.x) && Mathf.Approximately(this.posY, uPos.y) && Mathf.Approximately(this.posZ, uPos.z)) {
            return true;
        }
        return false;
    }

    public void Random() {
        // Each axis is drawn from 0 to 8 and shifted to the range -4 to 4; the angle is left
        // unchanged.
        this.posX = UnityEngine.Random.Range(0.0f, 8.0f) - 4.0f;
        this.posY = UnityEngine.Random.Range(0.0f, 8.0f) - 4.0f;
        this.posZ = UnityEngine.Random.Range(0.0f, 8.0f) - 4.0f;
        this.markRandom = true;
    }

    public void SaveToStream() {
        SaveManager.Write(this.area);
        SaveManager.Write(this.posX);
        SaveManager.Write(this.posY);
        SaveManager.Write(this.posZ);
        SaveManager.Write(this.markRandom);
        SaveManager.Write(this.angleX);
        SaveManager.Write(this.angleY);
        SaveManager.Write(this.angleZ);
    }
    /// <summary>
    /// 5792バージョンでのセーブデータ読み込み処理
    /// </summary>
    public static GamePoint LoadFromStream() {
        // Delegates to the protected constructor, which reads the stream.
        GamePoint data = new GamePoint();
        return data;
    }
}
