/*
 * Fills a profile sheet's labels from one ProfileData, clearing every label when the profile is
 * null. Job, address and the alive marker appear only for a living profile with life data.
 */
using UnityEngine;


public class ProfileInfoDrawer : MonoBehaviour
{
	public UILabel		NameLabel;
	public UILabel		SexLabel;
	public UILabel		BirthdayLabel;
	public UILabel		RelationLabel;
	public UILabel		AgeLabel;
	public UILabel		JobLabel;
	public UILabel		AddressLabel;

	public GameObject	AliveObject;

	public void Initialize( ProfileData profile )
	{
		if( NameLabel != null )
		{
			if( profile != null )
				NameLabel.text = profile.FullName;
			else
				NameLabel.text = null;
		}

		if( SexLabel != null )
		{
			string		text;

			if( profile != null )
			{
				// Adults get a marital word followed by the adult sex word; children get only the
				// child sex word.
				text = profile.IsAdult ? ( ( profile.IsMarriaged ) ? ( SystemText.Marriaged.GetText() ) : ( SystemText.Unmarried.GetText() ) ) +
							 ( profile.IsMale	? ( SystemText.AdultMale.GetText() ) : ( SystemText.AdultFemale.GetText() ) ) :
							 ( profile.IsMale	? ( SystemText.ChildMale.GetText() ) : ( SystemText.ChildFemale.GetText() ) );
			}
			else
			{
				text = null;
			}

			SexLabel.text = text;
		}

		if( BirthdayLabel != null )
		{
			if( profile != null )
				BirthdayLabel.text = profile.BirthDay.YearDayString;
			else
				BirthdayLabel.text = null;
		}

		if( RelationLabel != null )
		{
			if( profile != null )
			{
				// The relation is worked out from the current player's profile to this one.
				BloodData.Relation relation = BloodData.GetRelation( WorldData.PlayerData.Profile, profile );
				RelationLabel.text = BloodData.Label( relation );
			}
			else
			{
				RelationLabel.text = null;
			}
		}

		HumanData	human = ( profile == null ) ? null : profile.LifeData;

		if( AgeLabel != null )
		{
			string text = null;
				
			if( profile != null )
			{
				// Living profiles with life data show age and age level; otherwise the death day
				// is shown if one is recorded, else nothing.
				if( profile.IsLiving && human != null )
				{
					text = string.Format( SystemText.AgeDetailsFormat.GetText(), human.Age, human.AgeLevelText );
				}
				else if( profile.DeathDay != null )
				{
					text = SystemText.Deathday.GetText() + profile.DeathDay.YearDayString;
				}
			}

			AgeLabel.text = text;
		}

		// human can only be non-null when profile is non-null, so reading profile here follows
		// from the first check.
		bool	isLive = ( human != null && profile.IsLiving );

		if( JobLabel != null )
		{
			string text = null;
			if( isLive )
			{
				text = human.JobTitleLabel;
				// An empty job title shows the None text instead.
				text = string.IsNullOrEmpty( text ) ? SystemText.None.GetText() : text;
			}
			JobLabel.text = text;
		}

		if( AddressLabel != null )
		{
			string text = null;
			if( isLive )
			{
				text = AreaData.GetAreaName( human.HomeArea );
			}
			AddressLabel.text = text;
		}

		if( AliveObject != null )
		{
			AliveObject.SetActive( isLive );
		}
	}
}
