/*
 * Fills a set of NGUI labels with profile details for one animal, and most of those details apply
 * only when the animal has an attached human. Initialize stores the data and looks up the human
 * once. It then updates each label on its own and skips any label that is unassigned, so a prefab
 * can wire only a subset. Inspector format strings pass through parseFormat before string.Format
 * receives the value. With null data most labels get null text, JobLabel keeps its old text, and
 * the sex and age labels still get their format with an empty slot.
 */
using UnityEngine;

/// <summary>
/// 動物情報表示クラス.
/// </summary>
public class AnimalInfoDrawer : MonoBehaviour {
    #region SerializeField
    /// <summary>
    /// 名前ラベル.
    /// </summary>
    public UILabel NameLabel;

    /// <summary>
    /// 敏捷ラベル.
    /// </summary>
    public UILabel AgilityLabel;

    /// <summary>
    /// 敏捷フォーマット.
    /// </summary>
    public string AgilityFormat;

    /// <summary>
    /// 筋力ラベル.
    /// </summary>
    public UILabel StrengthLabel;

    /// <summary>
    /// 筋力フォーマット.
    /// </summary>
    public string StrengthFormat;

    /// <summary>
    /// 精神ラベル.
    /// </summary>
    public UILabel SpiritLabel;

    /// <summary>
    /// 精神フォーマット.
    /// </summary>
    public string SpiritFormat;

    /// <summary>
    /// 合計ラベル.
    /// </summary>
    public UILabel TotalValue3SLabel;

    /// <summary>
    /// 合計フォーマット.
    /// </summary>
    public string TotalValue3SFormat;

    /// <summary>
    /// 職業.
    /// </summary>
    public UILabel JobLabel;

    /// <summary>
    /// 職業フォーマット.
    /// </summary>
    public string JobFormat;

    /// <summary>
    /// 評判ラベル.
    /// </summary>
    public UILabel HelpLabel;

    /// <summary>
    /// 性別.
    /// </summary>
    public UILabel SexLabel;

    /// <summary>
    /// 性別詳細ラベル.
    /// </summary>
    public UILabel SexDetailsLabel;

    /// <summary>
    /// 性別フォーマット.
    /// </summary>
    public string SexFormat;

    /// <summary>
    /// 年齢接頭辞ラベル.
    /// </summary>
    public UILabel AgeLabel;

    /// <summary>
    /// 年齢詳細ラベル.
    /// </summary>
    public UILabel AgeDetailsLabel;

    /// <summary>
    /// 年齢接頭辞フォーマット.
    /// </summary>
    public string AgePrefixFormat;

    /// <summary>
    /// 誕生日.
    /// </summary>
    public UILabel BirthdayLabel;

    /// <summary>
    /// 関係.
    /// </summary>
    public UILabel RelationLabel;

    /// <summary>
    /// 性格.
    /// </summary>
    public UILabel PersonalityLabel;

    /// <summary>
    /// 性格フォーマット.
    /// </summary>
    public string PersonalityFormat;

    /// <summary>
    /// 以前の職業ラベル.
    /// </summary>
    public UILabel JobOldLabel;

    /// <summary>
    /// 職業ポイントか学校ポイントのタイトルラベル.
    /// </summary>
    public UILabel JobOrSchoolPointTitleLabel;

    /// <summary>
    /// 職業ポイントか学校ポイントのローカルラベル.
    /// </summary>
    public UILabel JobOrSchoolPointLocalLabel;

    /// <summary>
    /// 職業ポイントか学校ポイントのローカルフォーマット.
    /// </summary>
    public string JobOrSchoolPointLocalFormat;

    /// <summary>
    /// 職業ポイントか学校ポイントの合計ラベル.
    /// </summary>
    public UILabel JobOrSchoolPointTotalLabel;

    /// <summary>
    /// 職業ポイントか学校ポイントの合計フォーマット.
    /// </summary>
    public string JobOrSchoolPointTotalFormat;

    /// <summary>
    /// 知識ポイントのローカルラベル.
    /// </summary>
    public UILabel ExplorePointLocalLabel;

    /// <summary>
    /// 知識ポイントのローカルフォーマット.
    /// </summary>
    public string ExplorePointLocalFormat;

    /// <summary>
    /// 知識ポイントの合計ラベル.
    /// </summary>
    public UILabel ExplorePointTotalLabel;

    /// <summary>
    /// 知識ポイントの合計フォーマット.
    /// </summary>
    public string ExplorePointTotalFormat;

    /// <summary>
    /// 住所ラベル.
    /// </summary>
    public UILabel AddressLabel;

    /// <summary>
    /// 自分の畑のラベル.
    /// </summary>
    public UILabel MyFarmLabel;

    /// <summary>
    /// 所持金ラベル.
    /// </summary>
    public UILabel MoneyLabel;

    /// <summary>
    /// 所持金フォーマット.
    /// </summary>
    public string MoneyFormat;

    /// <summary>
    /// 失恋の回数ラベル.
    /// </summary>
    public UILabel BrokenHeartLabel;

    /// <summary>
    /// 失恋の回数フォーマット.
    /// </summary>
    public string BrokenHeartFormat;

    /// <summary>
    /// マーカー情報ドロワー.
    /// </summary>
    public CharacterMarkerIcon MarkerIcon;
    #endregion

    #region Public
    /// <summary>
    /// アニマルデータ
    /// </summary>
    private AnimalData data;

    /// <summary>
    /// アニマルデータ
    /// </summary>
    public AnimalData Data
    {
        get { return data; }
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    /// <param name="ad">動物データ.</param>
    public void Initialize(AnimalData ad)
    {
        // Stored first, so Data reflects the most recent call even when it passes null.
        data = ad;

        // Fetched once and reused as the fallback for an empty current job, an empty previous job,
        // or a missing farm plate.
        var noneText = SystemText.None.GetText();

        // Null both when there is no animal and when the animal has no human. Every human-only
        // label below tests this value rather than ad.
        var human = (ad == null) ? null : ad.GetHuman;

        if( NameLabel != null ) {
            if( ad != null ) {
                // Humans show their AutoNameLong; other animals show their plain Name.
                NameLabel.text = ( human == null ) ? ad.Name : human.AutoNameLong;
            }else{
                NameLabel.text = null;
            }
        }

        if( AgilityLabel != null ) {
            if( ad != null ) {
                // The inspector format is parsed first, and the current agility becomes argument
                // 0. Strength, spirit and the total below follow the same pattern.
                AgilityLabel.text = string.Format(parseFormat(AgilityFormat), ad.AgilityNow);
            }else{
                AgilityLabel.text = null;
            }
        }

        if( StrengthLabel != null ) {
            if( ad!= null ) {
                StrengthLabel.text = string.Format(parseFormat(StrengthFormat), ad.StrengthNow);
            }else{
                StrengthLabel.text = null;
            }
        }

        if( SpiritLabel != null ) {
            if( ad != null ) {
                SpiritLabel.text = string.Format(parseFormat(SpiritFormat), ad.SpiritNow);
            }else{
                SpiritLabel.text = null;
            }
        }

        if( TotalValue3SLabel != null ) {
            if( ad != null ) {
                TotalValue3SLabel.text = string.Format(parseFormat(TotalValue3SFormat), ad.TotalValue3S);
            }else{
                TotalValue3SLabel.text = null;
            }
        }

        // There is no branch for null ad, so with no animal this label keeps whatever text it had
        // before.
        if( JobLabel != null ) {
            if( human != null ) {
                string jobText = human.JobTitleLabel;
                // An empty or null title falls back to the shared none text before formatting.
                if(string.IsNullOrEmpty(jobText)) jobText = noneText;

                JobLabel.text = string.Format(parseFormat(JobFormat), jobText);
            }else if( ad != null ){
                // Non-human animals get EasyProfileJob as is, without JobFormat.
                JobLabel.text = ad.EasyProfileJob;
            }
        }

        if( HelpLabel != null ) {
            if( ad != null ) {
                // The help text is passed through GetKinsokuText together with this label before
                // it is assigned.
                HelpLabel.text = AbstractWidget.GetKinsokuText(HelpLabel, ad.EasyProfileHelp);
            }else{
                HelpLabel.text = null;
            }
        }

        // This label is always formatted. When there is no human, sex stays null and string.Format
        // leaves argument 0 empty.
        if( SexLabel != null ) {
            string sex = null;

            if( human != null ) {
                sex = ( human.IsMale == false ) ? SystemText.Female.GetText() : SystemText.Male.GetText();
            }else{
                sex = null;
            }

            SexLabel.text = string.Format(parseFormat(SexFormat), sex);
        }

        if( SexDetailsLabel != null ) {
            string sexDetails = null;

            if( ad != null ) {
                if( human != null ) {
                    if (human.IsAdult)
                    {
                        // Adults combine two texts, marital state followed by adult gender. For
                        // example, a married male gives Marriaged text followed by AdultMale text.
                        sexDetails = ((human.IsMarriaged == false) ? SystemText.Unmarried.GetText() : SystemText.Marriaged.GetText())
                                     + ((human.IsMale == false) ? SystemText.AdultFemale.GetText() : SystemText.AdultMale.GetText());
                    }
                    else
                    {
                        sexDetails = (human.IsMale == false) ? SystemText.ChildFemale.GetText() : SystemText.ChildMale.GetText();
                    }
                }else if(ad.IsSteward) {
                    sexDetails = SystemText.AdultFemale.GetText();
                }else{
                    sexDetails = SystemText.Unknown.GetText();
                }
            }else{
                sexDetails = null;
            }

            // Uses the same SexFormat as the short sex label.
            SexDetailsLabel.text = string.Format(parseFormat(SexFormat), sexDetails);
        }

        // Living and dead humans use different system formats, and both receive human.Age. Without
        // a human the prefix format is filled with an empty value.
        if( AgeLabel != null) {
            string age = null;
            if( human != null ) {
                if( human.IsLiving ) {
                    age = string.Format(SystemText.AgeFormat.GetText(), human.Age);
                }else{
                    age = string.Format(SystemText.DeathAgeFormat.GetText(), human.Age);
                }
            }

            AgeLabel.text = string.Format(parseFormat(AgePrefixFormat), age);
        }

        if( AgeDetailsLabel != null) {
            string ageDetails = null;
            // A null animal leaves ageDetails null, and an animal without a human shows Unknown.
            // Both cases still go through AgePrefixFormat.
            if( ad != null ) {
                if( human != null) {
                    if( human.IsLiving ) {
                        // Living humans also get AgeLevelText as argument 1. Dead humans fall back
                        // to the same DeathAgeFormat used by the short label.
                        ageDetails = string.Format(SystemText.AgeDetailsFormat.GetText(), human.Age, human.AgeLevelText);
                    }else{
                        ageDetails = string.Format(SystemText.DeathAgeFormat.GetText(), human.Age);
                    }
                }else{
                    ageDetails = SystemText.Unknown.GetText();
                }
            }

            AgeDetailsLabel.text = string.Format(parseFormat(AgePrefixFormat), ageDetails);
        }

        if( BirthdayLabel != null) {
            if( human != null ) {
                // BirthdayFormat comes from SystemText and is applied directly, without
                // parseFormat.
                BirthdayLabel.text = string.Format(SystemText.BirthdayFormat.GetText(), human.BirthDay.YearDayString);
            }else{
                BirthdayLabel.text = null;
            }
        }

        if( RelationLabel != null) {
            string relation = null;

            // Cases are checked in order: blood relation for humans, then stewards, then Imu
            // animals, then unknown. A null animal leaves the label null. No format string is
            // applied here.
            if( ad != null ) {
                if( human != null ) {
                    // The relation is computed from the player's profile to this human's profile
                    // and then turned into display text by BloodData.Label.
                    relation = BloodData.Label(BloodData.GetRelation(WorldData.PlayerData.Profile, human.Profile));
                }else if( ad.IsSteward ) {
                    relation = SystemText.Acquaintance.GetText();
                }else if( ad.IsImu ){
                    // An Imu counts as a pet only when the player is its owner.
                    relation = (ad.GetImu.IsOwner(WorldData.PlayerData)) ? SystemText.Pet.GetText() : SystemText.Unknown.GetText();
                }else{
                    relation = SystemText.Unknown.GetText();
                }
            }

            RelationLabel.text = relation;
        }

        if( PersonalityLabel != null ) {
            if( human != null ) {
                PersonalityLabel.text = string.Format(parseFormat(PersonalityFormat), human.PersonalityLabel);
            }else {
                PersonalityLabel.text = null;
            }
        }

        if( JobOldLabel != null ) {
            if( human != null ) {
                string oldJobText = human.JobTitleOldLabel;
                if(string.IsNullOrEmpty(oldJobText)) oldJobText = noneText;

                JobOldLabel.text = oldJobText;
            }else{
                JobOldLabel.text = null;
            }
        }

        if( JobOrSchoolPointTitleLabel != null ) {
            if( human != null ) {
                // The IsAdult switch chooses job points for adults and school points for children.
                // The local and total labels below use the same switch, so title and values stay
                // in step.
                string titleText = ( human.IsAdult ) ? SystemText.JobPoint.GetText() : SystemText.SchoolPoint.GetText();
                JobOrSchoolPointTitleLabel.text = titleText;
            }else{
                JobOrSchoolPointTitleLabel.text = null;
            }
        }

        if( JobOrSchoolPointLocalLabel != null ) {
            if( human != null ) {
                int pointLocal = ( human.IsAdult ) ? human.JobPointLocal : human.SchoolPointLocal;
                JobOrSchoolPointLocalLabel.text = string.Format(parseFormat(JobOrSchoolPointLocalFormat), pointLocal);
            }else{
                JobOrSchoolPointLocalLabel.text = null;
            }
        }

        if( JobOrSchoolPointTotalLabel != null ) {
            if( human != null ) {
                int pointTotal = ( human.IsAdult ) ? human.JobPointTotal : human.SchoolPointTotal;
                JobOrSchoolPointTotalLabel.text = string.Format(parseFormat(JobOrSchoolPointTotalFormat), pointTotal);
            }else{
                JobOrSchoolPointTotalLabel.text = null;
            }
        }

        if( ExplorePointLocalLabel != null ) {
            if( human != null ) {
                ExplorePointLocalLabel.text = string.Format(parseFormat(ExplorePointLocalFormat), human.ExplorePointLocal);
            }else{
                ExplorePointLocalLabel.text = null;
            }
        }

        if( ExplorePointTotalLabel != null ) {
            if( human != null ) {
                ExplorePointTotalLabel.text = string.Format(parseFormat(ExplorePointTotalFormat), human.ExplorePointTotal);
            }else{
                ExplorePointTotalLabel.text = null;
            }
        }

        if( AddressLabel != null ) {
            if( human != null ) {
                AddressLabel.text = AreaData.GetAreaName(human.HomeArea);
            }else{
                AddressLabel.text = null;
            }
        }

        if( MyFarmLabel != null ) {
            if( human != null ) {
                // Looks up the wheat garden area for this human. The label defaults to none text
                // when that area is not enabled or no plate matches the family id.
                var industryArea = WorldData.FarmDatas.Find(human, GardenType.Wheat);

                string text = noneText;

                if(industryArea.IsEnable())
                {
                    // Within the enabled area, the plate is matched by the human's family id, and
                    // its Address becomes the label text.
                    var farmPlate = WorldData.FarmDatas.GetFarmPlateFromFamilyId(industryArea, human.FamilyId);
                    if(farmPlate != null) text = farmPlate.Address;
                }

                MyFarmLabel.text = text;
            }else{
                MyFarmLabel.text = null;
            }
        }

        if( MoneyLabel != null ) {
            if( human != null ) {
                MoneyLabel.text = string.Format(parseFormat(MoneyFormat), human.Money);
            }else{
                MoneyLabel.text = null;
            }
        }

        if( BrokenHeartLabel != null ) {
            if( human != null ) {
                BrokenHeartLabel.text = string.Format(parseFormat(BrokenHeartFormat), human.CountBrokenHeart);
            }else{
                BrokenHeartLabel.text = null;
            }
        }

        if( MarkerIcon != null ) {
            // Called even when ad is null, and CharacterMarkerIcon.Initialize then destroys that
            // icon component.
            MarkerIcon.Initialize(ad);
        }
    }
    #endregion

    #region Private
    /// <summary>
    /// フォーマットを取得.
    /// </summary>
    /// <returns>パースしたフォーマット.</returns>
    /// <param name="systemText">Format.</param>
    private static string parseFormat(string systemText)
    {
        // A thin wrapper so that every inspector format above passes through
        // SystemTextLabel.ParseFormat.
        return SystemTextLabel.ParseFormat(systemText);
    }
    #endregion
}
