/*
 * Maps a skill type to the localized label for its effect value. Attack-like types share the
 * attack label, Guard and Scapegoat share the guard label, and Dodge, Counter and Heal have their
 * own. All other types get the generic text.
 */
using UnityEngine;

public static class SkillTypeExt
{
	public static string GetEffectValueText(this SkillType self)
	{
		switch (self)
		{
		case SkillType.Attack:
		case SkillType.Drain:
		case SkillType.GuardBreak:
		case SkillType.Destruct:
		case SkillType.AttackGuard:
			return SystemText.SkillEffectValueAttack.GetText();

		case SkillType.Guard:
		case SkillType.Scapegoat:
			return SystemText.SkillEffectValueGuard.GetText();

		case SkillType.Dodge:
			return SystemText.SkillEffectValueDodge.GetText();

		case SkillType.Counter:
			return SystemText.SkillEffectValueCounter.GetText();

		case SkillType.Heal:
			return SystemText.SkillEffectValueHeal.GetText();

		default:
			return SystemText.EffectValue.GetText();
		}
	}
}
