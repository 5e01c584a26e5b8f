/*
 * Plays particle effects for each incubator slot. initialize sizes an EffectInfo array to the
 * incubator count and sorts child transforms into slots by the number after "Incubator_start" or
 * "Incubator_finish" in their names. Once a slot has both effects, its EffectInfo creates a status
 * property whose listener plays or stops them. Update then writes each slot's status from
 * WorldData.IncubatorDatas every frame.
 */
using UnityEngine;

// ひよこを育てるふ卵器の場所.
public class ZoneIncubator : Zone
{
	// 育成中のエフェクト表示用情報.
	public class EffectInfo
	{
		ParticleSystem	inUseEffect;
		ParticleSystem	finishedEffect;
		/// <summary>
		/// Stays null until both effects of the slot are found, so Update skips slots with only one
		/// effect.
		/// </summary>
		public ActionPropaty<IncubatorPanel.IncubatorNodeData.IncubatorStatus>	Status	{ get; private set; }

		// デストラクタ.
		~EffectInfo()
		{
			// Finalizer that drops every listener from the status property.
			if (this.Status != null)
			{
				this.Status.RemoveAll();
			}
		}

		// 育成中を設定.
		public void SetInUseEffect(Transform trans)
		{
			// The first transform found for a slot is kept; later ones for the same slot are
			// ignored.
			if (this.inUseEffect == null)
			{
				this.inUseEffect = trans.GetComponent<ParticleSystem>();
				if (this.inUseEffect == null)
				{
					// Passing true also searches inactive children.
					this.inUseEffect	= trans.GetComponentInChildren<ParticleSystem>(true);
				}
				if (this.inUseEffect != null)
				{
					// The object is activated but the particles are stopped, so the effect stays
					// idle until a status arrives.
					trans.gameObject.SetActive(true);
					this.inUseEffect.Stop();
				}
				this.setStatusPropaty();
			}
		}
		// 孵化完了を設定.
		public void SetFinishedEffect(Transform trans)
		{
			if (this.finishedEffect == null)
			{
				this.finishedEffect = trans.GetComponent<ParticleSystem>();
				if (this.finishedEffect == null)
				{
					this.finishedEffect	= trans.GetComponentInChildren<ParticleSystem>(true);
				}
				if (this.finishedEffect != null)
				{
					trans.gameObject.SetActive(true);
					this.finishedEffect.Stop();
				}
				this.setStatusPropaty();
			}
		}

		// Statusが設定できた.
		void setStatusPropaty()
		{
			if (this.inUseEffect != null && this.finishedEffect != null)
			{
				// The property starts at Empty, and the listener added below reacts to later
				// values.
				this.Status	= new ActionPropaty<IncubatorPanel.IncubatorNodeData.IncubatorStatus>(IncubatorPanel.IncubatorNodeData.IncubatorStatus.Empty);
				this.Status.Add(stat => {	// 育成状態が変更されたので再生を更新する.
					// Skips the update when either effect or this object has been destroyed, using
					// Unity's null comparison.
					if (this.inUseEffect == null || this.finishedEffect == null || this == null)
					{
						return;
					}
					this.inUseEffect.gameObject.SetActive(true);
					this.finishedEffect.gameObject.SetActive(true);
					// Empty stops both effects, Finished plays only the finish effect, and any
					// other status plays only the in-use effect.
					if (stat == IncubatorPanel.IncubatorNodeData.IncubatorStatus.Empty)
					{	// 再生停止.
						this.inUseEffect.Stop();
						this.finishedEffect.Stop();
					}
					else if (stat == IncubatorPanel.IncubatorNodeData.IncubatorStatus.Finished)
					{   // 終了　エフェクトの更新
                        this.inUseEffect.Stop();
						this.finishedEffect.Play();
					}
					else
					{	// 進行中.
						this.inUseEffect.Play();
						this.finishedEffect.Stop();
					}
				}
				);
			}
		}
	}

	EffectInfo[]	effectInfo;

	readonly string	inUseEffectKey	= "Incubator_start";	// 育成中エフェクトのキー.
	readonly string	finishedEffectKey	= "Incubator_finish";	// 育成完了エフェクトのキー.

	// 番号の取得.
	int	getEffectNumber(Transform trans, string key)
	{
		int	effectNumber	= 0;
		// Parses the text after the first key.Length characters and returns it minus one. Example:
		// "Incubator_start2" gives 2, then slot 1. A missing key or unparsable suffix gives 0,
		// hence -1, which the caller rejects.
		if (trans.name.IndexOf(key) >= 0)
		{
			string numStr = trans.name.Substring(key.Length);
			if (!int.TryParse(numStr, out effectNumber))
			{	// エラー.
				effectNumber	= 0;
			}
		}
		return effectNumber - 1;
	}

	// ふ卵器のエフェクトを設定.
	bool	setEffectTrans(Transform trans, bool finishedEffect)
	{
		string	key	= (finishedEffect) ? this.finishedEffectKey : this.inUseEffectKey;
		
		int	effectNumber	= this.getEffectNumber(trans, key);
		// Slots outside the array are refused, so the child is then tried as the other effect
		// kind.
		if (effectNumber >= 0 && effectNumber < this.effectInfo.Length)
		{
			if (this.effectInfo[effectNumber] == null)
			{
				this.effectInfo[effectNumber]	= new EffectInfo();
			}
			if (finishedEffect)
			{
				this.effectInfo[effectNumber].SetFinishedEffect(trans);
			}
			else
			{
				this.effectInfo[effectNumber].SetInUseEffect(trans);
			}
			return true;
		}
		return false;
	}

	protected override void initialize()
	{
		base.initialize();

		// エフェクト情報.
		this.effectInfo	= new EffectInfo[WorldData.IncubatorDatas.IncubatorCount];
		// Each child is tried as an in-use effect first and as a finish effect only when that
		// fails.
		for (int i = 0; i < this.gameObject.transform.childCount; i++)
		{
			Transform	trans	= this.gameObject.transform.GetChild(i);
			if (trans != null)
			{
				if (!this.setEffectTrans(trans, false))
				{
					this.setEffectTrans(trans, true);
				}
			}
		}
	}

	void Update()
	{
		for (int i = 0; i < this.effectInfo.Length; i++)
		{
			if (this.effectInfo[i] != null)
			{
				if (this.effectInfo[i].Status != null)
				{
					// The status is rewritten every frame from the incubator data for slot i.
					if (WorldData.IncubatorDatas.IsEmpty(i))
					{	// 未使.
						this.effectInfo[i].Status.Value = IncubatorPanel.IncubatorNodeData.IncubatorStatus.Empty;
					}
					else if (WorldData.IncubatorDatas.IsFinished(i))
					{	// 使用終了.
						this.effectInfo[i].Status.Value = IncubatorPanel.IncubatorNodeData.IncubatorStatus.Finished;
					}
					else
					{	// 使用中.
						this.effectInfo[i].Status.Value = IncubatorPanel.IncubatorNodeData.IncubatorStatus.InUse;
					}
				}
			}
		}
	}
}
