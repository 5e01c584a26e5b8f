/*
 * Builds a human character on top of AnimalModel. CreateModel or CreateEventModel stores the
 * appearance and face types, starts the base body load and starts an asynchronous hair prefab
 * load. Hair can arrive before or after the body, so setHairMesh keeps the prefab in hairPrefab
 * and whichever load finishes last applies it to the hair_root renderer under the head. When the
 * body finishes, the face base is set as _MainTex on material slot 1, a decal composed from brow,
 * eye and mouth sheets is set as _DecalTex, and the beard fills slot 2. Hair and beard materials
 * are shared across instances through a static cache keyed by texture name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// 人間モデル
public class HumanModel : AnimalModel
{
	/// <summary>
	/// Built with new AppearanceData from the caller's argument; LoadHairPrefab and
	/// SetHairColorAndAppearanceData write hair style and color into this instance, and the later
	/// face and hair steps read it.
	/// </summary>
	AppearanceData aData;								// 外見パッケージ
	ProfileData.FaceBaseType faceBaseType;				// フェイスベースタイプ
	ProfileData.FacePartsType facePartsType;			// フェイスパーツタイプ

	/// <summary>
	/// Material slot indices on the body renderer; the limit of 3 bounds getBodyMaterial and the
	/// length of the array that setBodyMaterial builds.
	/// </summary>
	private const int bodyMaterialOffset	= 0;		// 体マテリアルへのオフセット
	private const int faceMaterialOffset	= 1;		// 顔マテリアルへのオフセット
	private const int beardMaterialOffset	= 2;		// ヒゲマテリアルへのオフセット
	private const int humanMaterialLimit	= 3;		// マテリアル最大数

	/// <summary>
	/// Part sheets are a grid of 4 columns of 128-pixel-wide cells and 8 rows of 64-pixel-tall
	/// cells, so 4 × 128 = 512 by 8 × 64 = 512; a part index picks one cell.
	/// </summary>
	private const int partsTextureWidth		= 512;		// フェイスパーツテクスチャ横サイズ
	private const int partsTextureHeight	= 512;		// フェイスパーツテクスチャ縦サイズ
	private const int partsTextureClipWidth	= 128;		// フェイスパーツテクスチャ横クリッピングサイズ
	private const int partsTextureClipHeight = 64;		// フェイスパーツテクスチャ縦クリッピングサイズ
	private const int partsTextureCol		= 4;		// フェイスパーツテクスチャ列数
	private const int partsTextureRow		= 8;		// フェイスパーツテクスチャ行数

	/// <summary>
	/// Size of the composed decal; its width equals one cell width, so each row copies exactly one
	/// cell row.
	/// </summary>
	private const int faceTextureWidth		= 128;		// フェイステクスチャ横サイズ
	private const int faceTextureHeight		= 128;		// フェイステクスチャ縦サイズ

	// 顔テクスチャの１行目を完全に隠したい場合は　顔テクスチャの眉ファイル高さ(112)以下を指定
	private const int faceTextureEyebrowNormalOffsetY = 64;		// 顔テクスチャの眉毛のオフセットY成人

	private const int faceTextureEyebrowChildOffsetY = 64;		// 顔テクスチャの眉毛のオフセットY子供

	// 顔テクスチャの１行目を完全に隠したい場合は　顔テクスチャの眉ファイル高さ(112)以下を指定
	private const int faceTextureEyebrowBabyOffsetY = 62;		// 顔テクスチャの眉毛のオフセットY赤ちゃん

	// 顔テクスチャの眉の１行目が隠したい場合は　顔テクスチャの眉、目に逃げパーツ(56)以下を指定
	private const int faceTextureEyesNormalOffsetY = 40;		// 顔テクスチャの目のオフセットY成人

	/// <summary>
	/// Each eye offset stays below its brow offset; with the adult pair 64/40, decal rows 65–127
	/// come from the brow cell, 41–64 from the eye cell and 0–40 from the mouth cell.
	/// </summary>
	private const int faceTextureEyesChildOffsetY = 35;			// 顔テクスチャの目のオフセットY子供

	// 顔テクスチャの眉の１行目が隠したい場合は　顔テクスチャの眉、目に逃げパーツ(56)以下を指定
	private const int faceTextureEyesBabyOffsetY = 33;			// 顔テクスチャの目のオフセットY

	/// <summary>
	/// Last model name requested by LoadHairPrefab; isUpdateHair compares against it to skip
	/// reloading the same hair.
	/// </summary>
	private string hairModelName;						// 髪モデル名
	/// <summary>
	/// Texture name last applied in setHairMesh, also compared by isUpdateHair.
	/// </summary>
	private string hairTextureName;						// 髪テクスチャ名
	/// <summary>
	/// Kept by setHairMesh even when the head does not exist yet, so the body-load callbacks can
	/// apply it later; LoadHairPrefab clears it before each new load.
	/// </summary>
	private GameObject hairPrefab;						// 髪プレハブ
	/// <summary>
	/// True from the start of a hair bundle load until loadHairPrefabFinished, and reported through
	/// isLoadingModel.
	/// </summary>
	private bool isLoadingHairPrefab;					// 髪プレハブロード中か

	/// <summary>
	/// Static, so a hair or beard material built for one texture name is shared by every
	/// HumanModel; the dictionary is created on the first store.
	/// </summary>
	private static Dictionary<string, Material> materialCaches;	// マテリアルキャッシュ

	//--------------------------------------------------------------------------------
	#region プロパティ
	//--------------------------------------------------------------------------------

	// テクスチャ名取得
	public static string GetBodyTextureName( string textureName, AppearanceData.SkinColors skinColor )
	{
		// A null or empty name gives null; otherwise the skin color's value plus one is appended,
		// so name "body" with a skin color whose value is 0 gives "body_1".
		if( string.IsNullOrEmpty(textureName) ) return null;
		return string.Format( "{0}_{1}", textureName, (int)skinColor+1 );
	}

	// ロード中?
	protected override bool isLoadingModel
	{
		get
		{
			// The model counts as loading until both the base model and the hair prefab are done.
			if( base.isLoadingModel || isLoadingHairPrefab ) return true;
			return false;
		}
	}

	// 有効/無効
	public override void SetEnableModel( bool enabled )
	{
		base.SetEnableModel( enabled );
		// The hair renderer on hair_root is switched along with the rest of the model; this is
		// skipped when the head or hair_root is absent.
		SkinnedMeshRenderer hairRenderer = getHairMesh();
		if( hairRenderer != null ) { hairRenderer.enabled = enabled; }
	}

	// コスチュームテクスチャ名
	protected override string costumeTextureName
	{
		get
		{
			return GetBodyTextureName( costume.TextureName, aData.SkinColor );
		}
	}

	// 大人ならtrue
	public bool IsAdult
	{
		get
		{
			// Returns false, not an exception, when no costume is set.
			if( costume == null ) return false;
			return costume.IsAdult;
		}
	}

	// 子供ならtrue
	public bool IsChild
	{
		get
		{
			if( costume == null ) return false;
			return costume.IsChild;
		}
	}

	/// <summary>
	/// These attachment points are looked up on every access along rootModel → pelvis → torso →
	/// head; any missing link gives null.
	/// </summary>
	public override Transform GlassTarget
	{
		get
		{
			GameObject headObject = findHeadModel();
			return ( headObject != null ) ? headObject.transform.Find( "GlassTarget" ) : null;
		}
	}

	public override Transform ShoulderTarget
	{
		get
		{
			Transform torso = findTorso();
			return ( torso != null ) ? torso.Find( "ShoulderTarget" ) : null;
		}
	}

	public override Transform HeadTarget
	{
		get
		{
			GameObject headObject = findHeadModel();
			return ( headObject != null ) ? headObject.transform.Find( "HeadTarget" ) : null;
		}
	}

	public override Transform HipTarget
	{
		get
		{
			Transform pelvis = findPelvis();
			return ( pelvis != null ) ? pelvis.Find( "HipTarget" ) : null;
		}
	}

	#endregion

	//--------------------------------------------------------------------------------
	#region 初期化

	// 初期化
	public bool CreateModel( AppearanceData aData, uint costumeId, AccessoryData accessoryData, ProfileData.FaceBaseType faceBaseType, ProfileData.FacePartsType facePartsType, LoadedDelegate loadedDelegate )
	{
		// These fields are set before the base load because the load-finished callback reads aData
		// and both face types.
		this.aData = new AppearanceData( aData );
		this.faceBaseType = faceBaseType;
		this.facePartsType = facePartsType;
		if( CreateModel( costumeId, loadedDelegate, accessoryData, (byte)0 ) )
		{
			// Hair data comes from the costume and the equipped head accessory, or 0 when there is
			// no accessory data; it is set before loadHairPrefab because the name lookup prefers
			// it.
			setHairData( costumeId, accessoryData == null ? 0 : accessoryData.GetCurrentEquip( AccessoryType.Head ) );		// 使用する髪データを決める
			loadHairPrefab( costumeId );
			// Colors any hair renderer already present; newly loaded hair is colored again inside
			// setHairMesh.
			SetHairColor( aData.CustomHairColor );
			return true;
		}
		return false;
	}

	// プレハブロード終了時
	protected override void loadCharacterPrefabFinished( UnityEngine.Object mainAsset )
	{
		// If the hair bundle finished first, hairPrefab holds it and it is applied now that the
		// head exists; setHairMesh ignores a null hairPrefab.
		base.loadCharacterPrefabFinished( mainAsset );
		setHairMesh( hairPrefab, aData.HairStyle, aData.CustomHairColor );
		SetFaceTexture( aData, faceBaseType, facePartsType );
	}

	// 初期化(ゲストソロイベント用)
	public bool CreateEventModel( GameObject rootModel, AppearanceData aData, uint costumeId, AccessoryData accessoryData, ProfileData.FaceBaseType faceBaseType, ProfileData.FacePartsType facePartsType, LoadedDelegate loadedDelegate )
	{
		this.aData = new AppearanceData( aData );
		this.faceBaseType = faceBaseType;
		this.facePartsType = facePartsType;
		if( CreateEventModel( rootModel, costumeId, loadedDelegate, accessoryData, (byte)0 ) )
		{
			setHairData( costumeId, accessoryData == null ? 0 : accessoryData.GetCurrentEquip( AccessoryType.Head ) );		// 使用する髪データを決める
			loadHairPrefab( costumeId );
			SetHairColor( aData.CustomHairColor );
			return true;
		}
		return false;
	}

	/// <summary>
	/// Event counterpart of loadCharacterPrefabFinished, running the same hair and face steps after
	/// the base finishes.
	/// </summary>
	protected override void loadEventCharacterPrefabFinished( UnityEngine.Object mainAsset )
	{
		base.loadEventCharacterPrefabFinished( mainAsset );
		setHairMesh( hairPrefab, aData.HairStyle, aData.CustomHairColor );
		SetFaceTexture( aData, faceBaseType, facePartsType );
	}

	// マテリアル取得
	private Material getBodyMaterial( int ofs )
	{
		// Returns null for an index outside 0–2 or beyond the renderer's slot count; Unity's
		// materials getter returns per-renderer instances, so textures set on the result affect
		// only this character.
		if( ofs >= 0 && ofs < humanMaterialLimit )
		{
			SkinnedMeshRenderer bodyRenderer = FindBodyRenderer();
			if( bodyRenderer != null && bodyRenderer.materials != null && ofs < bodyRenderer.materials.Length )
			{
				return bodyRenderer.materials[ofs];
			}
		}
		return null;
	}

	// マテリアル設定
	private void setBodyMaterial( int ofs, Material mat )
	{
		SkinnedMeshRenderer bodyMesh = FindBodyRenderer();
		if( bodyMesh != null && bodyMesh.materials != null )
		{
			// Rebuilds up to 3 slots, putting mat at ofs and keeping the renderer's current
			// material in every other existing slot.
			List<Material> matList = new List<Material>();
			
			for( int i = 0; i < humanMaterialLimit; i++ )
			{
				if( i == ofs )
				{
					matList.Add( mat );
				}
				else if( i < bodyMesh.materials.Length )
				{
					matList.Add( bodyMesh.materials[i] );
				}
			}
			
			// Trailing nulls are dropped so that clearing the last slot shortens the array: [body,
			// face, beard] with ofs 2 and null becomes [body, face]. A null in the middle is kept.
			for( int i = matList.Count-1; i >= 0; i-- )
			{
				if( matList[i] == null )
				{
					matList.Remove(matList[i]);
					}
				else
				{
					break;
				}
			}
			
			bodyMesh.materials = matList.ToArray();
		}
	}

	// 腰探し
	private Transform findPelvis()
	{
		if( rootModel != null )
		{
			// The search starts at rootModel, so every lookup built on it gives null before the
			// model is set.
			Transform pelvis = UnityUtility.FindChild( rootModel.transform, "pelvis", false );
			if( pelvis != null )
			{
				return pelvis;
			}
		}
		return null;
	}

	// 胴体探し
	private Transform findTorso()
	{
		Transform pelvis = findPelvis();
		if( pelvis != null )
		{
			Transform torso = UnityUtility.FindChild( pelvis, "torso", false );
			if( torso != null )
			{
				return torso;
			}
		}
		return null;
	}

	// 頭部モデル探し
	private GameObject findHeadModel()
	{
		Transform torso = findTorso();
		if( torso != null )
		{
			Transform head = UnityUtility.FindChild( torso, "head", false );
			if( head != null )
			{
				return head.gameObject;
			}
		}
		return null;
	}
	#endregion

	//--------------------------------------------------------------------------------
	#region 顔テクスチャ作成

	private Texture2D facePartsTexture(string fname)
	{
		// もし素材が見つからなかったときにはプレハブの中のテクスチャを使うので問題なし
		Texture2D createTexture = ResourceLoad.Load<Texture2D>( ResourceLoad.GetFacePartsTexturePath(fname) );

		return createTexture;
	}

	/// <summary>
	/// Returns a 128×128 decal for the given part indices and expressions, or null when any part
	/// sheet fails to load.
	/// </summary>
	private Texture2D createFacePartsTexture(int eyeBrow, int eyes, int mouth, ProfileData.FacePartsType partsType, HumanData.Expression exEyebrow, HumanData.Expression exEyes, HumanData.Expression exMouth)
	{
		Texture2D texture = new Texture2D( faceTextureWidth, faceTextureHeight, TextureFormat.ARGB32, false );
		if( texture == null ) return null;

		// 顔テクスチャのファイル名を作る
		string fname = string.Format("f_{0}_{1}_{2}_{3}_{4}_{5}_{6}", (int)partsType, eyeBrow, eyes, mouth, (int)exEyes, (int)exEyebrow, (int)exMouth);

		// 顔テクスチャのファイルがすでに存在していたらそれを読んでおわり
		// 存在していなかったら、頑張って各パーツをはめ込んでファイルに保存して返す
		byte[] bytes = null;
		// The file name encodes the parts type, the three indices and the expressions in eye,
		// brow, mouth order, so changing any of them gives a separate cached file.
		if( GameSystem.Instance.FileManager.IsFileExists(fname) == true )
		{
			bytes = GameSystem.Instance.FileManager.ReadFile(fname) as byte[];
		}

		// A cached PNG is decoded straight into the texture; LoadImage resizes it to the image's
		// dimensions.
		if( bytes != null )
		{
			// 顔テクスチャのファイルを読む
			texture.LoadImage( bytes );
		}
		else
		{
			// Each sheet is loaded by a name built from the parts type and expression; if any
			// sheet is missing, composing stops and nothing is saved.
			Texture2D brow = facePartsTexture(ResourceLoad.GetBrowTextureName( partsType, exEyebrow ));
			if( brow == null ) return null;

			Texture2D eye = facePartsTexture(ResourceLoad.GetEyesTextureName( partsType, exEyes ));
			if( eye == null )
			{
				return null;
			}

			Texture2D mth = facePartsTexture(ResourceLoad.GetMouthTextureName( partsType, exMouth ));
			if( mth == null ) return null;
	
			int eyesOffsetY;
			int eyebrowOffsetY;
			// Child male and child female share one offset pair, Baby has another, and every other
			// parts type uses the adult pair.
			if( partsType == ProfileData.FacePartsType.ChildMale || partsType == ProfileData.FacePartsType.ChildFemale )
			{
				eyesOffsetY = faceTextureEyesChildOffsetY;
				eyebrowOffsetY = faceTextureEyebrowChildOffsetY;
			}
			else if( partsType == ProfileData.FacePartsType.Baby )
			{
				eyesOffsetY = faceTextureEyesBabyOffsetY;
				eyebrowOffsetY = faceTextureEyebrowBabyOffsetY;
			}
			else
			{
				eyesOffsetY = faceTextureEyesNormalOffsetY;
				eyebrowOffsetY = faceTextureEyebrowNormalOffsetY;
			}

			// An index maps to a cell corner with column = index % 4 and row = index / 4; index 6
			// gives x = 128 × 2 = 256 and y = 64 × 1 = 64, and an index of 0 or less uses the
			// corner (0, 0).
			int browX = eyeBrow <= 0 ? 0 : partsTextureClipWidth * (eyeBrow % partsTextureCol);
			int browY = eyeBrow <= 0 ? 0 : partsTextureClipHeight * (eyeBrow / partsTextureCol);
			int eyeX = eyes <= 0 ? 0 : partsTextureClipWidth * (eyes % partsTextureCol);
			int eyeY = eyes <= 0 ? 0 : partsTextureClipHeight * (eyes / partsTextureCol);
			int mthX = mouth <= 0 ? 0 : partsTextureClipWidth * (mouth % partsTextureCol);
			int mthY = mouth <= 0 ? 0 : partsTextureClipHeight * (mouth / partsTextureCol);
	
			for( int y = 0; y < faceTextureHeight; y++ )
			{
				for( int x = 0; x < faceTextureWidth; x++ )
				{
					int sx;
					int sy;
					Texture2D ptex;
	
					// The strict comparisons split rows top-down. With adult offsets, y = 100
					// reads brow pixel (browX + x, browY + 36), y = 50 reads eye pixel (eyeX + x,
					// eyeY + 10), and y = 20 reads mouth pixel (mthX + x, mthY + 20).
					if( y > eyebrowOffsetY )
					{
						sx = browX + x;
						sy = browY + (y - eyebrowOffsetY);
						ptex = brow;
					}
					else if( y > eyesOffsetY )
					{
						sx = eyeX + x;
						sy = eyeY + (y - eyesOffsetY);
						ptex = eye;
					}
					else
					{
						sx = mthX + x;
						sy = mthY + y;
						ptex = mth;
					}
					Color col = ptex.GetPixel( sx, sy );
					texture.SetPixel( x, y, col );
				}
			}
			// Apply uploads the SetPixel changes before the texture is encoded and used.
			texture.Apply();
	
			// ローカルファイルに保存しておく
			bytes = texture.EncodeToPNG();
			// Saving under the same name lets the next request with identical parts and
			// expressions read the file instead of composing again.
			if( bytes != null )
			{
				GameSystem.Instance.FileManager.WriteFile(fname,bytes);
			}
		}

		return texture;
	}

	// 顔テクスチャ設定
	public void SetFaceTexture(AppearanceData aData, ProfileData.FaceBaseType faceBaseType, ProfileData.FacePartsType facePartsType, HumanData.Expression expression = HumanData.Expression.Normal)
	{
		// Base texture first, then the decal, then the beard colored with the custom hair color.
		SetFaceBaseTexture( faceBaseType, aData.SkinColor );
		// The single expression fills only the eyebrow parameter; eyes and mouth take their Normal
		// defaults.
		SetFacePartsTexture( aData, facePartsType, expression );
		AppearanceData.BeardType beardType = aData.CurrentBeard;
		SetBeard( beardType, aData.CustomHairColor );
	}

	// 顔テクスチャ(ベースのみ)
	public void SetFaceBaseTexture(ProfileData.FaceBaseType faceBaseType, AppearanceData.SkinColors skinColor)
	{
		// The face material stays unchanged when slot 1 is missing or the base texture fails to
		// load.
		Material mat = getBodyMaterial(faceMaterialOffset);
		if( mat != null )
		{
			Texture2D baseTexture = ResourceLoad.Load<Texture2D>( ResourceLoad.GetFaceBaseTexturePath(ResourceLoad.GetFaceBaseTextureName( faceBaseType, skinColor)) );
			if( baseTexture != null )
			{
				mat.SetTexture( "_MainTex", baseTexture );
			}
			
		}
	}

	// 顔テクスチャ(パーツのみ)
	public void SetFacePartsTexture(AppearanceData aData, ProfileData.FacePartsType partsType, HumanData.Expression exEyebrow = HumanData.Expression.Normal, HumanData.Expression exEyes = HumanData.Expression.Normal, HumanData.Expression exMouse = HumanData.Expression.Normal)
	{
		Material mat = getBodyMaterial(faceMaterialOffset);
		if( mat != null )
		{
			// Part indices come from the aData argument, not from the stored field.
			Texture2D partsTexture = createFacePartsTexture( aData.EyeBrow, aData.Eyes, aData.Mouth, partsType, exEyebrow, exEyes, exMouse );
			if( partsTexture != null )
			{
				mat.SetTexture( "_DecalTex", partsTexture );
			}
		}
	}
	#endregion

	//--------------------------------------------------------------------------------
	#region 髪の毛

	// 髪モデル名取得
	private string getHairModelName(uint costumeId, AppearanceData.HairType hairStyle)
	{
		string fileName = AppearanceData.GetHairModelName(costumeId, hairStyle);
		// Hair data chosen by setHairData overrides the default name derived from costume and
		// style.
		if( hairData != null )
		{
			fileName = hairData.GetHairModelName( hairStyle );
		}
		return fileName;
	}

	// 髪テクスチャ名取得
	private string getHairTextureName(uint costumeId, AppearanceData.HairType hairStyle)
	{
		string fileName = AppearanceData.GetHairTextureName(costumeId, hairStyle);
		// Follows the same override rule as the model name.
		if( hairData != null )
		{
			fileName = hairData.GetHairTextureName( hairStyle );
		}
		return fileName;
	}

	// 髪更新処理開始するか
	private bool isUpdateHair(uint costumeId)
	{
		string modelName = null;
		string textureName = null;
		if( aData != null )
		{
			modelName = getHairModelName(costumeId, aData.HairStyle);
			textureName = getHairTextureName(costumeId, aData.HairStyle);
		}
		// True when a non-empty new model or texture name differs from the last one used, so the
		// same model with a new texture still reloads. With no aData both names stay null and the
		// result is false.
		return ( (string.IsNullOrEmpty( modelName ) == false && modelName.Equals(hairModelName) == false) || (string.IsNullOrEmpty( textureName ) == false && textureName.Equals(hairTextureName) == false) );
	}

	// 髪ルート探し
	private Transform findHairRoot()
	{
		GameObject headObject = findHeadModel();
		if( headObject != null )
		{
			Transform hairRoot = UnityUtility.FindChild( headObject.transform, "hair_root", false );
			if( hairRoot != null )
			{
				return hairRoot;
			}
		}
		return null;
	}

	// 髪メッシュ取得
	private SkinnedMeshRenderer getHairMesh()
	{
		Transform hairRoot = findHairRoot();
		if( hairRoot != null )
		{
			return hairRoot.GetComponent<SkinnedMeshRenderer>();
		}
		return null;
	}

	// 髪プレハブロード開始
	private void loadHairPrefab(uint costumeId)
	{
		// Uses the stored hair style, so LoadHairPrefab writes back the same value.
		LoadHairPrefab( costumeId, aData.HairStyle );
	}

	// 髪プレハブロード開始
	private void updateHairPrefab(uint costumeId)
	{
		if( isUpdateHair(costumeId) == true )
		{
			loadHairPrefab( costumeId );
		}
	}

	// 髪プレハブロード開始
	public void LoadHairPrefab(uint costumeId, AppearanceData.HairType hairStyle)
	{
		// The old prefab is cleared so that a body load finishing during this load does not
		// reapply the previous hair. With a null name no load starts and the loading flag is left
		// unchanged.
		hairPrefab = null;
		aData.HairStyle = hairStyle;
		string fileName = getHairModelName(costumeId, aData.HairStyle);
		hairModelName = fileName;
		if( fileName != null )
		{
			isLoadingHairPrefab = true;
			GameSystem.Instance.AssetBundleManager.LoadAssetBundle( fileName, AssetBundleManager.FileType.HairPrefab, new AssetBundleManager.FinishDelegate( loadHairPrefabFinished ) );
		}
	}

	// 髪プレハブロード終了時
	private void loadHairPrefabFinished( UnityEngine.Object mainAsset )
	{
		// UnityEngine.Object's equality makes a destroyed model compare equal to null, so hair is
		// not applied to it; the loading flag is cleared in every case.
		if( this != null && mainAsset != null )
		{
			GameObject prefab = mainAsset as GameObject;
			if( prefab != null )
			{
				setHairMesh( prefab, aData.HairStyle, aData.CustomHairColor );
			}
		}
		isLoadingHairPrefab = false;
	}

	// 髪プレハブ設定
	private bool setHairMesh( GameObject hairPrefab, AppearanceData.HairType hairStyle, int hairColor )
	{
		if( hairPrefab != null )
		{
			this.hairPrefab = hairPrefab;
			SkinnedMeshRenderer hairRenderer = getHairMesh();
			if( hairRenderer != null )
			{
				// A temporary instance supplies the prefab's mesh and is destroyed right after;
				// only the mesh is copied onto the existing hair_root renderer.
				GameObject hairModel = Instantiate(hairPrefab) as GameObject;
				if( hairModel != null )
				{
					SkinnedMeshRenderer srcRenderer = hairModel.GetComponent<SkinnedMeshRenderer>();
					if( srcRenderer != null )
					{
						hairRenderer.sharedMesh = srcRenderer.sharedMesh;

						// マテリアルもキャッシュから探す
						string textureName = getHairTextureName(costumeId, hairStyle);
						hairTextureName = textureName;
						Material createMat = getMaterialCache(textureName);
						if( createMat == null )
						{
							Texture2D maskTexture = ResourceLoad.Load<Texture2D>( ResourceLoad.GetHairTexturePath(textureName) );
							if( maskTexture != null )
							{
								// On a cache miss, a Custom/CharaHair material is built from the
								// mask texture and stored; if the mask is missing, the renderer
								// keeps its current material.
								createMat = new Material( Shader.Find("Custom/CharaHair") );
								createMat.SetTexture( "_MaskTex", maskTexture );
								setMaterialCache( textureName, createMat ); 
							}
						}
						if( createMat != null )
						{
							hairRenderer.sharedMaterial = createMat;
						}
						SetHairColor( hairColor );
					}
					Destroy(hairModel);
					// Returns true once the instance was made, even if it had no
					// SkinnedMeshRenderer; returns false when the prefab is null or hair_root is
					// not found.
					return true;
				}
			}
		}
		return false;
	}

	// 髪色変更
	public bool SetHairColor(int hairColor)
	{
		SkinnedMeshRenderer hairRenderer = getHairMesh();
		if( hairRenderer != null )
		{
			// The material getter gives this renderer its own instance, so the color does not
			// reach the cached shared material.
			AnimalModel.setHairMaterialColor( hairRenderer.material, AppearanceData.GetHairColorData(hairColor) );
			return true;
		}
		return false;
	}

	// 髪色変更(aData同時変更）
	public bool SetHairColorAndAppearanceData(int hairColor)
	{
		// The color is stored first so that later hair reloads and face rebuilds use the new
		// value.
		aData.CustomHairColor = hairColor;
		return SetHairColor( aData.CustomHairColor );
	}

	// ヒゲ変更
	public void SetBeard(AppearanceData.BeardType beardType, int hairColor)
	{
		if( beardType != AppearanceData.BeardType.None )
		{
			// The beard texture name depends on both the beard type and the hair color.
			string textureName = AppearanceData.GetBeardTextureName( beardType, hairColor );
			Material createMat = getMaterialCache(textureName);
			if( createMat == null )
			{
				Texture2D maskTexture = ResourceLoad.Load<Texture2D>( ResourceLoad.GetBeardTexturePath(textureName) );
				if( maskTexture != null )
				{
					createMat = new Material( Shader.Find("Custom/CharaHair") );
					createMat.SetTexture( "_MaskTex", maskTexture );
					setMaterialCache( textureName, createMat ); 
				}
			}
			else
			{
				// A cached beard material is cloned so the color set below lands on this
				// character's own instance.
				createMat = new Material(createMat);
			}
			if( createMat != null )
			{
				setBodyMaterial( beardMaterialOffset, createMat );
				AnimalModel.setHairMaterialColor( createMat, AppearanceData.GetHairColorData(hairColor) );
			}
		}
		else
		{
			// With no beard, slot 2 is cleared and then trimmed away by setBodyMaterial.
			setBodyMaterial( beardMaterialOffset, null );
		}
	}
	#endregion

	//--------------------------------------------------------------------------------
	#region アクセサリー

	public override void LoadAccessoryModel( MasterCostume costume, AccessoryData accessoryData )
	{
		// After the base accessory load completes, hair is reloaded only if its resolved model or
		// texture name changed.
		loadAccessoryModel( costume, accessoryData, () => {
			updateHairPrefab( costume.Id );
		} );
	}

	// アクセサリーモデル　ロード
	public void LoadAccessoryModel( PlayersLogData.LogInfo info )
	{
		foreach( AccessoryType type in AccessoryTypeExt.Types )
		{
			if( type == AccessoryType.Head )
			{
				// Hair data is reset from the log's costume and head accessory, and hair is
				// reloaded only when isOverrideHair is set.
				setHairData( info.CostumeId, info.GetCurrentAccessory(type) );
				if( isOverrideHair )
				{
					updateHairPrefab( info.CostumeId );
				}
			}
			// Types the log marks hidden are left untouched; a shown type loads its prefab for a
			// non-zero id and removes its model for id 0.
			if( info.IsShowAccessory(type) == true )
			{
				if( info.GetCurrentAccessory(type) != 0 )
				{
					LoadAccessoryPrefab( info.AccessoryModelName(type), type );
				}
				else
				{
					RemoveAccessoryModel( type );
				}
			}
		}
	}
	#endregion

	//--------------------------------------------------------------------------------
	protected override void addWeaponModel( Region region, GameObject model )
	{
		if( model != null )
		{
			// Child characters get weapons at half scale; a null model is never passed to the
			// base.
			if( IsChild )
			{
				model.transform.localScale = new Vector3( 0.5f, 0.5f, 0.5f );
			}

			base.addWeaponModel( region, model );
		}
	}
	//--------------------------------------------------------------------------------
	#region マテリアルキャッシュ処理

	// マテリアルキャッシュ取得
	private static Material getMaterialCache( string key )
	{
		// Returns null when the cache has not been created yet or the key is absent.
		if( materialCaches != null && materialCaches.ContainsKey(key) == true )
		{
			return materialCaches[key];
		}
		return null;
	}

	// マテリアルキャッシュ設定
	private static void setMaterialCache( string key, Material mat )
	{
		// The dictionary is created on the first store, and storing an existing key overwrites it.
		if( materialCaches == null )
		{
			materialCaches = new Dictionary<string, Material>();
		}
		if( materialCaches != null )
		{
			materialCaches[key] = mat;
		}
	}
	#endregion
	//--------------------------------------------------------------------------------
}
