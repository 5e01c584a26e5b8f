/*
 * Holds the normal and zoomed camera parameters for one area and fills them from a JSON resource
 * keyed by area name. Initialize asks GetCameraData twice, once for "normal" and once for "zoom";
 * each call reads the area's entry, then the sub-entry, and wraps it in a Data object. Data parses
 * each string value and falls back to a fixed default for any key that is missing. The parsed
 * resource is cached in a static field that all instances share, so it is loaded at most once
 * while that load returns non-null.
 */
using System.Collections.Generic;
using UnityEngine;

public class AreaCameraSettings : AbstractController
{
    /// <summary>
    /// Returns null when the resource, the area key or the mode sub-key is absent, so callers must
    /// null-check the result.
    /// </summary>
    public static AreaCameraSettings.Data GetCameraData(AreaName areaName, bool isZoom)
    {
        // Loads lazily on first use; if the load yields null, the cache stays null and the next
        // call tries again.
        if(AreaCameraSettings.cameraData == null) 
        { 
            AreaCameraSettings.cameraData = ResourceLoad.Json("AreaCameraData");
        }
        // The key is the enum member's name, so renaming an AreaName member breaks the match with
        // the JSON key.
        var key1 = areaName.ToString();
        if(AreaCameraSettings.cameraData != null && AreaCameraSettings.cameraData.ContainsKey(key1))
        {
            // A hard cast: an area entry that is not a JSON object throws InvalidCastException
            // rather than returning null.
            var data1 = (Dictionary<string, object>)AreaCameraSettings.cameraData[key1];
            var key2 = isZoom ? "zoom" : "normal";
            if(data1 != null && data1.ContainsKey(key2))
            {
                return new AreaCameraSettings.Data((Dictionary<string, object>)data1[key2]);
            }
        }
        return null;
    }
    
    /// <summary>
    /// Searches the scene by object name on every access instead of caching, and returns null when
    /// the object or component is missing.
    /// </summary>
    public static AreaCameraSettings Instance
	{
		get
		{
			var gameObject = GameObject.Find("AreaController");
			if(gameObject != null)
			{
				return gameObject.GetComponent<AreaCameraSettings>();
			}
			return null;
		}
	}

    /// <summary>
    /// Parsed top-level JSON, shared by every instance and never cleared.
    /// </summary>
    private static Dictionary<string, object> cameraData;
    
    public AreaCamera.Mode CameraMode;
    
    public Vector3 CameraDistance;
    
    public Vector3 CameraAngle;
    
    public AreaCamera.Mode CameraZoomMode;
    
    public Vector3 CameraZoomDistance;
    
    public Vector3 CameraZoomAngle;

    /// <summary>
    /// These initial values stay in effect only for an area with no matching data; otherwise
    /// Initialize overwrites them.
    /// </summary>
    public float CameraFieldOfView = 60f;
    
    public float CameraNearClipPlane = 0.3f;
	
    public float CameraFarClipPlane = 1000f;
    
    public Vector3 CameraPositionMin = new Vector3(-500f, -500f, -500f);
    
    public Vector3 CameraPositionMax = new Vector3(500f, 500f, 500f);
    
    public Vector3 CameraAngleMin = new Vector3(-360f, -360f, -360f);
	
    public Vector3 CameraAngleMax = new Vector3(360f, 360f, 360f);
	
    public float CameraZoomFieldOfView = 60f;
    
    public float CameraZoomNearClipPlane = 0.3f;
	
    public float CameraZoomFarClipPlane = 1000f;
    
    public Vector3 CameraZoomPositionMin = new Vector3(-500f, -500f, -500f);
    
    public Vector3 CameraZoomPositionMax = new Vector3(500f, 500f, 500f);
    
    public Vector3 CameraZoomAngleMin = new Vector3(-360f, -360f, -360f);
	
    public Vector3 CameraZoomAngleMax = new Vector3(360f, 360f, 360f);

    /// <summary>
    /// Each group is replaced as a whole or not at all: if the normal entry exists but the zoom
    /// entry does not, only the normal fields change.
    /// </summary>
    public void Initialize(AreaName areaName)
    {
        var cameraData1 = AreaCameraSettings.GetCameraData(areaName, false);
        if(cameraData1 != null)
        {
            this.CameraMode = cameraData1.Mode;
            this.CameraDistance = cameraData1.Distance;
            this.CameraAngle = cameraData1.Angle;
            this.CameraFieldOfView = cameraData1.FieldOfView;
            this.CameraNearClipPlane = cameraData1.NearClipPlane;
            this.CameraFarClipPlane = cameraData1.FarClipPlane;
            this.CameraPositionMin = cameraData1.PositionMin;
            this.CameraPositionMax = cameraData1.PositionMax;
            this.CameraAngleMin = cameraData1.AngleMin;
            this.CameraAngleMax = cameraData1.AngleMax;
        }
        var cameraData2 = AreaCameraSettings.GetCameraData(areaName, true);
        if(cameraData2 != null)
        {
            this.CameraZoomMode = cameraData2.Mode;
            this.CameraZoomDistance = cameraData2.Distance;
            this.CameraZoomAngle = cameraData2.Angle;
            this.CameraZoomFieldOfView = cameraData2.FieldOfView;
            this.CameraZoomNearClipPlane = cameraData2.NearClipPlane;
            this.CameraZoomFarClipPlane = cameraData2.FarClipPlane;
            this.CameraZoomPositionMin = cameraData2.PositionMin;
            this.CameraZoomPositionMax = cameraData2.PositionMax;
            this.CameraZoomAngleMin = cameraData2.AngleMin;
            this.CameraZoomAngleMax = cameraData2.AngleMax;
        }
    }

    /// <summary>
    /// Plain holder for one camera setup, built only from a parsed JSON object.
    /// </summary>
    public class Data
    {
        public AreaCamera.Mode Mode;
    
        public float FieldOfView;
    
        public float NearClipPlane;
    
        public float FarClipPlane;
    
        public Vector3 Distance;
    
        public Vector3 Angle;
    
        public Vector3 PositionMin;
    
        public Vector3 PositionMax;
    
        public Vector3 AngleMin;
    
        public Vector3 AngleMax;
        
        /// <summary>
        /// Every value is cast to string before parsing, so a JSON number instead of a quoted
        /// string throws InvalidCastException.
        /// </summary>
        public Data(Dictionary<string, object> json)
        {
            // A missing "mode" gives Tracking; a present value is parsed by name.
            this.Mode = !json.ContainsKey("mode") ? AreaCamera.Mode.Tracking : EnumUtility.Parse<AreaCamera.Mode>((string)json["mode"]);
            // The fallback is 50, not the component's 60, so an area entry without "fov" sets the
            // field of view to 50 through Initialize.
            this.FieldOfView = !json.ContainsKey("fov") ? 50f : UnityUtility.ParseFloat((string)json["fov"]);
            this.NearClipPlane = !json.ContainsKey("near") ? 0.3f : UnityUtility.ParseFloat((string)json["near"]);
            this.FarClipPlane = !json.ContainsKey("far") ? 1000f : UnityUtility.ParseFloat((string)json["far"]);
            // Each axis is read separately; for example, with only "dist_y" = "5" present,
            // Distance becomes (0, 5, 0).
            this.Distance = new Vector3(!json.ContainsKey("dist_x") ? 0f : UnityUtility.ParseFloat((string)json["dist_x"]), !json.ContainsKey("dist_y") ? 0f : UnityUtility.ParseFloat((string)json["dist_y"]), !json.ContainsKey("dist_z") ? 0f : UnityUtility.ParseFloat((string)json["dist_z"]));
            this.Angle = new Vector3(!json.ContainsKey("ang_x") ? 0f : UnityUtility.ParseFloat((string)json["ang_x"]), !json.ContainsKey("ang_y") ? 0f : UnityUtility.ParseFloat((string)json["ang_y"]), !json.ContainsKey("ang_z") ? 0f : UnityUtility.ParseFloat((string)json["ang_z"]));
            // Missing bounds give the same ±500 position and ±360 angle limits that the component
            // fields start with.
            this.PositionMin = new Vector3(!json.ContainsKey("pos_min_x") ? -500f : UnityUtility.ParseFloat((string)json["pos_min_x"]), !json.ContainsKey("pos_min_y") ? -500f : UnityUtility.ParseFloat((string)json["pos_min_y"]), !json.ContainsKey("pos_min_z") ? -500f : UnityUtility.ParseFloat((string)json["pos_min_z"]));
            this.PositionMax = new Vector3(!json.ContainsKey("pos_max_x") ? 500f : UnityUtility.ParseFloat((string)json["pos_max_x"]), !json.ContainsKey("pos_max_y") ? 500f : UnityUtility.ParseFloat((string)json["pos_max_y"]), !json.ContainsKey("pos_max_z") ? 500f : UnityUtility.ParseFloat((string)json["pos_max_z"]));
            this.AngleMin = new Vector3(!json.ContainsKey("ang_min_x") ? -360f : UnityUtility.ParseFloat((string)json["ang_min_x"]), !json.ContainsKey("ang_min_y") ? -360f : UnityUtility.ParseFloat((string)json["ang_min_y"]), !json.ContainsKey("ang_min_z") ? -360f : UnityUtility.ParseFloat((string)json["ang_min_z"]));

            this.AngleMax = new Vector3(!json.ContainsKey("ang_max_x") ? 360f : UnityUtility.ParseFloat((string)json["ang_max_x"]), !json.ContainsKey("ang_max_y") ? 360f : UnityUtility.ParseFloat((string)json["ang_max_y"]), !json.ContainsKey("ang_max_z") ? 360f : UnityUtility.ParseFloat((string)json["ang_max_z"]));
        }
    }
}
