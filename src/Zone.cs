/*
 * Represents a tagged interactive spot in an area. The spot's Unity tag string keys a shared help
 * table, loaded once from a '^'-separated text resource, from which each instance caches its name,
 * description, icon, option and action text. Start calls initialize, which adds a UI cell to the
 * area root's main panel when the tag has an icon, and attaches a visibility listener first.
 * Assigning Info replaces the item shown at the item marker: interior items load a prefab
 * asynchronously, and other items build a model at once and then load its texture. Marker
 * transforms are found by child name and cached once found.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Zone : MonoBehaviour
{
	/// <summary>
	/// Caches the parsed tag; see Tag for when the cache is bypassed.
	/// </summary>
	private WorldData.Tag worldTag;
	/// <summary>
	/// Set at most once, by addZoneCell, when the main panel exists.
	/// </summary>
	protected ZoneCell cell;

	private VisibleInCameraListener visibleInCameraListener;
	/// <summary>
	/// These marker fields stay null while the named child is missing, so the Find lookup repeats
	/// on every access until the child exists.
	/// </summary>
	private Transform helpMarker;
	private Transform lookMarker;
	private Transform buyerMarker;
	private Transform salerMarker;
	
	/// <summary>
	/// One row of the help table: tag, display name, action text, description, icon name and
	/// option.
	/// </summary>
	public class ZoneHelp
	{
		private WorldData.Tag tag;
		private string name;
		private string action;
		private string description;
		private string iconName;
		private string option;

		public ZoneHelp(WorldData.Tag tag, string name, string action, string description, string iconName, string option)
		{
			this.tag = tag;
			this.name = name;
			this.action = action;
			this.iconName = iconName;
			if(!string.IsNullOrEmpty(description))
			{
				// A null or empty description stays null; any other description has its line codes
				// converted once, at load time.
				this.description = UnityUtility.ReplaceLineCode(description);
			}
			this.option = option;
		}

		public WorldData.Tag Tag {
			get {
				return this.tag;
			}
		}

		public string Name {
			get {
				return this.name;
			}
		}
		
		public string Action {
			get {
				return this.action;
			}
		}
		
		public string Description {
			get {
				return this.description;
			}
		}
		
		public string IconName {
			get {
				return this.iconName;
			}
		}
		
		public string Option {
			get {
				return this.option;
			}
		}
	}
		
	/// <summary>
	/// Static and shared by all zones, built on first access and keyed by the raw tag string.
	/// </summary>
	private static Dictionary<string, ZoneHelp> helpTable;
	
	private string zoneName;
	private string description;
	private AtlasImage icon;
	private string option;
	private string actionName;
	private GameObject itemObject;
	private GamePoint itemPoint;
	private GamePoint itemOldPoint;
	
	protected DropData.DropInfo info;

	private Animal stayCharacter;

	/// <summary>
	/// Looked up on every access and not cached.
	/// </summary>
	protected AreaRoot root
	{
		get
		{
			return AreaRoot.FindAreaRoot();
		}
	}
	
	public WorldData.Tag Tag
	{
		get
		{
			// The cache counts as empty while it equals the enum's default value, so a tag that
			// parses to that first value is parsed again on each access.
			if(this.worldTag == default(WorldData.Tag))
			{
				this.worldTag = EnumUtility.Parse<WorldData.Tag>(tag);
			}
			return this.worldTag;
		}
	}

	private void Start()
	{
		this.initialize();
	}

	protected virtual void initialize()
	{
        this.addZoneCell();
	}

    protected void playSE(string fileName)
    {
        GameSystem.Instance.AudioManager.PlaySE(fileName);
    }

    protected virtual void addZoneCell()
    {
        // Zones whose tag has no icon in the help table get neither a panel cell nor a visibility
        // listener.
        var icon = this.Icon;
        if (icon != AtlasImage.None)
        {
            this.initializeVisibleInCameraListener();
            this.addZoneCell(icon, null);
        }
    }

    protected void addZoneCell(AtlasImage icon, string name)
    {
        var mainPanel = root.MainPanel;
        // The cell null check keeps repeated calls from adding a second cell; nothing is added
        // when the root has no main panel.
        if (mainPanel != null && this.cell == null)
        {
            this.cell = mainPanel.AddZoneCell(this, icon, name);
        }
    }

	public bool IsInterior
	{
		get
		{
			return (this.Tag == WorldData.Tag.InteriorWall || this.Tag == WorldData.Tag.InteriorPlant || this.Tag == WorldData.Tag.InteriorWindow || this.Tag == WorldData.Tag.InteriorMantlepiece || this.Tag == WorldData.Tag.InteriorTabletop);
		}
	}
	
	public bool IsVisibleInCamera {
		get {
			// Stays false until initializeVisibleInCameraListener has run, which happens only for
			// zones with an icon.
			return (this.visibleInCameraListener != null && this.visibleInCameraListener.IsVisible);
		}
	}

	protected void initializeVisibleInCameraListener()
    {
		// Interior zones are given a MeshRenderer when they lack one before the listener is
		// attached.
		if(this.IsInterior)
		{
            MeshRenderer r = gameObject.GetComponent<MeshRenderer>();
			if(r == null)
			{
	            gameObject.AddComponent<MeshRenderer>();
			}
		}
		
		if(this.visibleInCameraListener == null)
		{
			// An existing listener component is reused, so the component is not added twice.
			this.visibleInCameraListener = gameObject.GetComponent<VisibleInCameraListener>();
			if(this.visibleInCameraListener == null)
			{
				this.visibleInCameraListener = gameObject.AddComponent<VisibleInCameraListener>();
			}
		}
	}
	
	public Vector3 HelpMarkerPosition
	{
		get
		{
			// For interior zones that have an item point, help appears at the item instead of the
			// "help" child; otherwise the help child is used, then the zone's own position.
			if(this.IsInterior && this.ItemPoint != null)
			{
				return this.ItemPoint.Point;
			}
			
			if(this.helpMarker == null)
			{
				this.helpMarker = this.transform.Find("help");
			}
			
			if(this.helpMarker != null)
			{
				return this.helpMarker.position;
			}
			return this.transform.position;
		}
	}
	
	public virtual Transform LookMarker
	{
		get
		{
			if(this.lookMarker == null)
			{
				this.lookMarker = this.transform.Find("look");
			}
			
			if(this.lookMarker != null)
			{
				return this.lookMarker;
			}
			// Returns null when there is no "look" child, and the lookup repeats on the next
			// access.
			return null;
		}
	}
	
	/// <summary>
	/// Returns null in this class; ItemPoint, LookAtCamera and item placement depend on an override
	/// that returns a real marker.
	/// </summary>
	protected virtual Transform itemMarker
	{
		get
		{
			return null;
		}
	}
	
    protected virtual Transform itemOldMarker
    {
        get
        {
            return null;
        }
    }

	public Transform ItemMarker
	{
		get
		{
			return this.itemMarker;
		}
	}
	
	public void LookAtCamera(Camera cam)
	{
		// Runs only when an item is assigned, and only the item marker's direct children are
		// checked for a LookAtCamera component.
		if(this.Info != null)
		{
			Transform baseTr = this.itemMarker;
			int count = baseTr.childCount;
			for(int i = 0;i<count;i++)
			{
				Transform baseTr2 = baseTr.GetChild(i);
				if(baseTr2 != null)
				{
					LookAtCamera look = baseTr2.gameObject.GetComponent<LookAtCamera>();
					if(look != null)
					{
						look.SetTarget(cam);
					}
				}
			}
		}
	}
	
	public Transform LocationMarker(BattleData.Location location)
	{
		// The child's name must match the location enum's name exactly.
		return this.transform.Find(location.ToString());
	}
	
	public Transform BuyerMarker
	{
		get
		{
			if(this.buyerMarker == null)
			{
				this.buyerMarker = this.transform.Find("buyer");
			}
			
			if(this.buyerMarker != null)
			{
				return this.buyerMarker;
			}
			// Falls back to the zone's own transform, so callers never get null; SalerMarker below
			// does the same.
			return this.transform;
		}
	}
	
	public Transform SalerMarker
	{
		get
		{
			if(this.salerMarker == null)
			{
				this.salerMarker = this.transform.Find("saler");
			}
			
			if(this.salerMarker != null)
			{
				return this.salerMarker;
			}
			return this.transform;
		}
	}
	
	public static Dictionary<string, ZoneHelp> HelpTable
	{
		get
		{
			// Each line is tag^name^action^description^icon^option. Lines with a blank first
			// column are skipped, and when a tag appears more than once, the first line wins.
			if(helpTable == null)
			{
				helpTable = new Dictionary<string, ZoneHelp>();
				
				string[] lines = ResourceLoad.Textlines("ZoneHelp" + LanguageSettings.ResourceFooter);
				
				if(lines != null)
				{
					foreach(string line in lines)
					{
						string[] splitContents = line.Split(new char[]{'^'});
						if(splitContents != null)
						{
							string tag = splitContents.Length >= (0+1) ? splitContents[0] : null;
							if(!string.IsNullOrEmpty(tag))
							{
								if(!helpTable.ContainsKey(tag))
								{
									WorldData.Tag tagCode = EnumUtility.Parse<WorldData.Tag>(tag);
									// Missing trailing columns become null. For example,
									// "Well^Well^Draw" yields null description, icon and option.
									string val =  splitContents.Length >= (1+1) ? splitContents[1] : null;
									string val2 =  splitContents.Length >= (2+1) ? splitContents[2] : null;
									string val3 =  splitContents.Length >= (3+1) ? splitContents[3] : null;
									string val4 =  splitContents.Length >= (4+1) ? splitContents[4] : null;
									string val5 =  splitContents.Length >= (5+1) ? splitContents[5] : null;
									helpTable.Add(tag, new ZoneHelp(tagCode, val, val2, val3, val4, val5));
								}
							}
						}
					}
				}
			}
			return helpTable;
		}
	}

	public string ZoneName
	{
		get
		{
			// Uses the component's Unity tag string as the key; a tag with no row leaves ZoneName
			// null, and the table is checked again on the next access.
			if(zoneName == null && HelpTable.ContainsKey(tag))
			{
				ZoneHelp zoneHelp = HelpTable[tag];
				if(zoneHelp != null)
				{
					zoneName = zoneHelp.Name;
				}
			}
			return zoneName;
		}
	}
	
	public string Description
	{
		get
		{
			if(description == null && HelpTable.ContainsKey(tag))
			{
				ZoneHelp zoneHelp = HelpTable[tag];
				if(zoneHelp != null)
				{
					description = zoneHelp.Description;

					if(!string.IsNullOrEmpty(description))
					{
						// A description containing "$(" is conditional. It is resolved on each
						// access, and the cached field is cleared so that later calls evaluate it
						// again.
						if(description.Contains("$("))
						{
							string desc = this.replaceDescription();
							// replaceDescription reads the description field, so the field is
							// cleared only after it returns.
							description = null;
							return desc;
						}
					}
				}
			}
			return description;
		}
	}
	
	private string replaceDescription()
	{
		// The expected format is "$(cond1|cond2)$text1|text2". Conditions are tested in order, and
		// the first true one picks the text at the same position; for example,
		// "$(notfarmer|true)$Change clothes|Feed" gives "Change clothes" to a player not wearing
		// the farmer costume, and "Feed" otherwise.
		int id = description.IndexOf("$(");
		int ie = description.IndexOf(")$");
		if(id >= 0 && ie >= 0 && id < ie)
		{
			id += 2;
			if(id < ie)
			{
				int idm = ie+2;
				// There must be text after ")$"; otherwise the raw description is returned.
				if(idm < description.Length)
				{
					string str1 = description.Substring(id, (ie-id));
					string[] conds = str1.Split(new char[]{'|'});
					string str2 = description.Substring(idm);
					string[] descs = str2.Split(new char[]{'|'});
					// When the condition and text counts differ, the raw description is returned.
					if(conds != null && descs != null && conds.Length == descs.Length)
					{
						int max = conds.Length - 1;
						HumanData humanData = WorldData.PlayerData;
						if(humanData != null)
						{
							// The last condition is never tested; its text is the fallback, which
							// is also returned when PlayerData is null.
							for(int i = 0;i<max;i++)
							{
								bool bo = false;
								// Condition names are lower-cased first, so matching ignores case;
								// unknown names count as false.
								string str = conds[i].ToLower();
								if(str != null)
								{
                                    switch(str)
                                    {
                                    case "notfarmer":
                                        bo = !(humanData.IsFarmerCostume);
                                        break;
                                    case "alreadyfodder":
                                        bo = (humanData.CountItem(960) != 0 ? true : false);
                                        break;
                                    case "fullfodder":
                                        {
                                            List<DropData.DropInfo> fs = WorldData.DropData.FindFeeds(humanData.NowArea);
                                            // True when the player's current area already has 8 or
                                            // more feeds.
                                            if(fs.Count >= 8)
                                            {
                                                bo = true;
                                            }
                                        }
                                        break;
                                    case "true":
                                        bo = true;
                                        break;
                                    }
								}
								if(bo)
								{
									return descs[i];
								}
							}
						}
						return descs[max];
					}
				}
			}
		}
		return description;
	}
	
	public AtlasImage Icon
	{
		get
		{
			// AtlasImage.None means no icon has been resolved yet, so a tag without an icon name
			// repeats this lookup on each access.
			if(icon == AtlasImage.None && HelpTable.ContainsKey(tag))
			{
				ZoneHelp zoneHelp = HelpTable[tag];
				if(zoneHelp != null)
				{
					if(!string.IsNullOrEmpty(zoneHelp.IconName))
					{
						icon = EnumUtility.Parse<AtlasImage>(zoneHelp.IconName);
					}
				}
			}
			return icon;
		}
	}
	
	public string Option
	{
		get
		{
			if(option == null && HelpTable.ContainsKey(tag))
			{
				ZoneHelp zoneHelp = HelpTable[tag];
				if(zoneHelp != null)
				{
					option = zoneHelp.Option;
				}
			}
			return option;
		}
	}

	public virtual string GetActionName(HumanData humanData)
	{
		// The base version ignores humanData and caches the help table's action text; subclasses
		// can override it.
		if(actionName == null && HelpTable.ContainsKey(tag))
		{
			ZoneHelp zoneHelp = HelpTable[tag];
			if(zoneHelp != null)
			{
				actionName = zoneHelp.Action;
			}
		}
		return actionName;
	}
	
	public virtual bool Action(HumanData humanData)
	{
		// The base action does nothing and reports true.
		return true;
	}
	
	public GamePoint ItemPoint
	{
		get
		{
			if(this.itemPoint == null)
			{
				if(this.itemMarker != null)
				{
					// The point is built once, with the area name current at first access, and is
					// then kept; it stays null while there is no item marker.
					this.itemPoint = new GamePoint(WorldData.LoadCurrentAreaName, this.itemMarker.position, this.itemMarker.eulerAngles);
				}
			}
			return this.itemPoint;
		}
	}
	
	public GamePoint ItemOldPoint
	{
		get
		{
			if(this.itemOldPoint == null)
			{
				if(this.itemOldMarker != null)
				{
					this.itemOldPoint = new GamePoint(WorldData.LoadCurrentAreaName, this.itemOldMarker.position, this.itemOldMarker.eulerAngles);
				}
			}
			return this.itemOldPoint;
		}
	}
	
	public DropData.DropInfo Info
	{
		get
		{
			return this.info;
		}
		set
		{
			this.info = value;
			
			// Any previously shown item object is destroyed first, including when the new value is
			// null.
			if(this.itemObject != null)
			{
				Destroy(this.itemObject);
				this.itemObject = null;
			}
			
			if(this.info != null)
			{
				ItemData item = this.info.Item;
				if(item.IsExist)
				{
					if(this.info.IsInterior)
					{
                        string fileName = Master.GetInteriorName(item.Id);
                        if (!string.IsNullOrEmpty(fileName))
                        {
                            // The interior prefab loads asynchronously; loadInteriorFinished
                            // instantiates it later at the item marker.
                            GameSystem.Instance.AssetBundleManager.LoadInteriorPrefab(fileName, loadInteriorFinished);
                        }
					}
					else
					{
						// Non-interior items get their model right away; their texture follows
						// asynchronously through loadTextureFinished.
						GameObject itemObj = ResourceLoad.Item(item.Size, this.itemMarker);
						if(itemObj != null)
						{
							this.itemObject = itemObj;
	                        GameSystem.Instance.AssetBundleManager.LoadAssetBundle(item.PictureName, AssetBundleManager.FileType.ItemTexture, loadTextureFinished);
						}
					}
				}
			}
		}
	}
	
	public bool IsExistInfo
	{
		get
		{
			return !(this.info == null);
		}
	}
	
	protected void loadInteriorFinished(UnityEngine.Object mainAsset)
	{
		if(mainAsset != null)
		{
			// An item object that already exists is kept, and the loaded interior is not
			// instantiated.
			if(this.itemObject == null)
			{
				this.itemObject = ResourceLoad.Interior(mainAsset, itemMarker);
			}
		}
	}
	
	protected void loadTextureFinished(UnityEngine.Object mainAsset)
	{
		if(mainAsset != null)
		{
			Texture texture = mainAsset as Texture;
			
			// The texture is applied to whichever item object exists when the load finishes.
			if(this.itemObject != null)
			{
				MeshRenderer r = this.itemObject.GetComponentInChildren<MeshRenderer>();
				if(r != null)
				{
					r.material.mainTexture = texture;
				}
			}
		}
	}
	
	public Animal StayCharacter
	{
		get
		{
			return this.stayCharacter;
		}
		set
		{
			this.stayCharacter = value;
			
			// SetStayZone is called only when the animal does not already point at this zone;
			// assigning null clears only this zone's side of the link.
			if(this.stayCharacter != null && !this.stayCharacter.IsStayZone(this))
			{
				this.stayCharacter.SetStayZone(this);
			}
		}
	}

	public bool IsStayCharacter
	{
		get
		{
			return (this.stayCharacter != null);
		}
	}
}
