using UnityEngine;

public partial class TalkCondition
{
	/// <summary>
	/// Signature of a per-condition check, taking the speaker first and the listener second.
	/// </summary>
	private delegate bool funcDelegate(AnimalData spk, AnimalData lsn);
}
