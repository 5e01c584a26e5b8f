/*
 * Builds the lookup from condition ID to check: a 572-slot funcDelegate array whose index is the
 * ID. Every slot is filled by the same block. The block aliases the array, sets an index, builds
 * the matching fnc field from TalkCondition.Fields.cs if that field is null, and then stores the
 * field's delegate in the slot. Slots are grouped by theme, and most bind a field fncX to a method
 * chkX; a few names differ, and three indices come from named constants. The finished array goes
 * to funcTables, and then zone_temples and battleDays are set.
 */
using UnityEngine;

public partial class TalkCondition
{
    /// <summary>
    /// Runs once, before any static member of TalkCondition is used. It fills funcTables,
    /// zone_temples and battleDays, so no condition can be looked up before this finishes. The
    /// table index is the condition ID, and each slot holds the check for that ID.
    /// </summary>
    static TalkCondition()
    {
        // The table has 572 slots, so valid condition IDs are 0 through 571. Every slot is filled
        // below, and the last write is at index 571. To add a condition, raise this size and
        // assign the new slot. An ID outside the range throws IndexOutOfRangeException when looked
        // up. A slot that is never assigned stays null, and invoking it throws
        // NullReferenceException.
        funcDelegate[] array = new funcDelegate[572];
        // Each step copies the array reference into a new local, but every local points to the
        // same array. All writes land in the one table that is published at the end.
        funcDelegate[] array2 = array;
        // Each block declares its own index local, and that value is the block's condition ID.
        // Three blocks read bitFlag, GoldTraining or GoldArena instead of a literal.
        int num = 0;
        // Each fnc field caches its delegate and is built only while it is still null. Within this
        // one run every field is null on entry, so each delegate is built once and stored in both
        // the field and the table. Code elsewhere that reads the fnc field gets the same instance
        // as the table.
        if (TalkCondition.fncTrue == null)
        {
            // chkTrue is passed as a method group, so its parameters and return type must match
            // funcDelegate or this line does not compile. The same holds for every check bound
            // below.
            TalkCondition.fncTrue = new funcDelegate(TalkCondition.chkTrue);
        }
        // Slot 0 is the always-true check. A line with no real restriction can use ID 0.
        array2[num] = TalkCondition.fncTrue;
        // From here every slot repeats one four-step block. To add a slot, copy a whole block and
        // change the alias, index, field and method together. Otherwise the new delegate lands in
        // the wrong slot or is cached in the wrong field.
        funcDelegate[] array3 = array;
        // IDs 1 to 4 test the speaker's sex and then the listener's sex. The "Spk" entries test
        // the speaker and the "Lsn" entries test the listener.
        int num2 = 1;
        if (TalkCondition.fncSpkFemale == null)
        {
            TalkCondition.fncSpkFemale = new funcDelegate(TalkCondition.chkSpkFemale);
        }
        // chkSpkFemale fills ID 1. The male speaker check follows at ID 2 with the same
        // field-and-method naming.
        array3[num2] = TalkCondition.fncSpkFemale;
        funcDelegate[] array4 = array;
        int num3 = 2;
        if (TalkCondition.fncSpkMale == null)
        {
            TalkCondition.fncSpkMale = new funcDelegate(TalkCondition.chkSpkMale);
        }
        // ID 2 is the male speaker check. No "Not" form of either speaker-sex check is registered
        // anywhere in this table.
        array4[num3] = TalkCondition.fncSpkMale;
        funcDelegate[] array5 = array;
        int num4 = 3;
        if (TalkCondition.fncLsnFemale == null)
        {
            TalkCondition.fncLsnFemale = new funcDelegate(TalkCondition.chkLsnFemale);
        }
        // ID 3 opens the listener pair. The "Lsn" prefix appears once more in the table, at ID
        // 208.
        array5[num4] = TalkCondition.fncLsnFemale;
        funcDelegate[] array6 = array;
        int num5 = 4;
        if (TalkCondition.fncLsnMale == null)
        {
            TalkCondition.fncLsnMale = new funcDelegate(TalkCondition.chkLsnMale);
        }
        // ID 4 closes the four single-character sex checks. IDs 5 and 146 each involve both
        // characters, by their names.
        array6[num5] = TalkCondition.fncLsnMale;
        funcDelegate[] array7 = array;
        int num6 = 5;
        // ID 5 (OtherSex) pairs with ID 146 (EqualSex) further down.
        if (TalkCondition.fncOtherSex == null)
        {
            TalkCondition.fncOtherSex = new funcDelegate(TalkCondition.chkOtherSex);
        }
        // ID 5 is OtherSex. How "other" and "equal" are decided lives in the two bound methods;
        // this table fixes only their IDs.
        array7[num6] = TalkCondition.fncOtherSex;
        funcDelegate[] array8 = array;
        int num7 = 6;
        // IDs 6 to 20 are relationship tiers as seen from the speaker. IDs 21 to 30 repeat them in
        // the same order as "Rev" checks, which test the relationship the other way round. Keep
        // the two runs aligned if either one changes.
        if (TalkCondition.fncSimpleLover == null)
        {
            TalkCondition.fncSimpleLover = new funcDelegate(TalkCondition.chkSimpleLover);
        }
        // ID 6 is SimpleLover. It lies before the mirrored range, so 6 + 13 = 19 lands on Husband,
        // not on a Rev check.
        array8[num7] = TalkCondition.fncSimpleLover;
        funcDelegate[] array9 = array;
        int num8 = 7;
        if (TalkCondition.fncNewLover == null)
        {
            TalkCondition.fncNewLover = new funcDelegate(TalkCondition.chkNewLover);
        }
        // ID 7 is NewLover, and it also has no Rev twin: 7 + 13 = 20 is Lover15.
        array9[num8] = TalkCondition.fncNewLover;
        funcDelegate[] array10 = array;
        int num9 = 8;
        if (TalkCondition.fncDontLike == null)
        {
            TalkCondition.fncDontLike = new funcDelegate(TalkCondition.chkDontLike);
        }
        // ID 8 (DontLike) is the first mirrored tier. Each Rev twin sits 13 IDs later, so this one
        // is at 8 + 13 = 21.
        array10[num9] = TalkCondition.fncDontLike;
        funcDelegate[] array11 = array;
        int num10 = 9;
        if (TalkCondition.fncFriend == null)
        {
            TalkCondition.fncFriend = new funcDelegate(TalkCondition.chkFriend);
        }
        // ID 9 (Friend) pairs with RevFriend at 22. Other friend-level checks sit at 239
        // (YouFriendFam) and 415 (YouFriendRel3).
        array11[num10] = TalkCondition.fncFriend;
        funcDelegate[] array12 = array;
        int num11 = 10;
        if (TalkCondition.fncDisagreeable == null)
        {
            TalkCondition.fncDisagreeable = new funcDelegate(TalkCondition.chkDisagreeable);
        }
        // ID 10 (Disagreeable) pairs with RevDisagreeable at 10 + 13 = 23.
        array12[num11] = TalkCondition.fncDisagreeable;
        funcDelegate[] array13 = array;
        int num12 = 11;
        if (TalkCondition.fncGoodFriend == null)
        {
            TalkCondition.fncGoodFriend = new funcDelegate(TalkCondition.chkGoodFriend);
        }
        // ID 11 (GoodFriend) pairs with 24. Related checks are at 177, 238 and 416.
        array13[num12] = TalkCondition.fncGoodFriend;
        funcDelegate[] array14 = array;
        int num13 = 12;
        if (TalkCondition.fncRival == null)
        {
            TalkCondition.fncRival = new funcDelegate(TalkCondition.chkRival);
        }
        // ID 12 (Rival) pairs with RevRival at 12 + 13 = 25.
        array14[num13] = TalkCondition.fncRival;
        funcDelegate[] array15 = array;
        int num14 = 13;
        if (TalkCondition.fncBestFriend == null)
        {
            TalkCondition.fncBestFriend = new funcDelegate(TalkCondition.chkBestFriend);
        }
        // ID 13 (BestFriend) pairs with 26. ID 237 (YouBestFriendFam) is bound to a different
        // method.
        array15[num14] = TalkCondition.fncBestFriend;
        funcDelegate[] array16 = array;
        int num15 = 14;
        if (TalkCondition.fncFreshLover == null)
        {
            TalkCondition.fncFreshLover = new funcDelegate(TalkCondition.chkFreshLover);
        }
        // ID 14 (FreshLover) pairs with RevFreshLover at 27.
        array16[num15] = TalkCondition.fncFreshLover;
        funcDelegate[] array17 = array;
        int num16 = 15;
        if (TalkCondition.fncHandLover == null)
        {
            TalkCondition.fncHandLover = new funcDelegate(TalkCondition.chkHandLover);
        }
        // ID 15 (HandLover) pairs with RevHandLover at 28.
        array17[num16] = TalkCondition.fncHandLover;
        funcDelegate[] array18 = array;
        int num17 = 16;
        if (TalkCondition.fncKissLover == null)
        {
            TalkCondition.fncKissLover = new funcDelegate(TalkCondition.chkKissLover);
        }
        // ID 16 (KissLover) pairs with 29. The CoupleKiss pair at 317 and 318 uses other methods.
        array18[num17] = TalkCondition.fncKissLover;
        funcDelegate[] array19 = array;
        int num18 = 17;
        if (TalkCondition.fncOldLover == null)
        {
            TalkCondition.fncOldLover = new funcDelegate(TalkCondition.chkOldLover);
        }
        // ID 17 (OldLover) is the last mirrored tier: 17 + 13 = 30, the end of the Rev run.
        array19[num18] = TalkCondition.fncOldLover;
        funcDelegate[] array20 = array;
        int num19 = 18;
        if (TalkCondition.fncFiance == null)
        {
            TalkCondition.fncFiance = new funcDelegate(TalkCondition.chkFiance);
        }
        // ID 18 (Fiance) has no Rev twin. The engagement check MeEngaged is a separate entry at
        // 145.
        array20[num19] = TalkCondition.fncFiance;
        funcDelegate[] array21 = array;
        int num20 = 19;
        if (TalkCondition.fncHusband == null)
        {
            TalkCondition.fncHusband = new funcDelegate(TalkCondition.chkHusband);
        }
        // ID 19 is Husband. A check with the negated name, NotYouHusband, sits far down at 468.
        array21[num20] = TalkCondition.fncHusband;
        funcDelegate[] array22 = array;
        int num21 = 20;
        if (TalkCondition.fncLover15 == null)
        {
            TalkCondition.fncLover15 = new funcDelegate(TalkCondition.chkLover15);
        }
        // ID 20 (Lover15) ends the forward run, and ID 21 restarts the order at DontLike.
        array22[num21] = TalkCondition.fncLover15;
        funcDelegate[] array23 = array;
        int num22 = 21;
        // The Rev run starts at DontLike and mirrors IDs 8 to 17 one for one. There is no Rev
        // version of SimpleLover, NewLover, Fiance, Husband or Lover15.
        if (TalkCondition.fncRevDontLike == null)
        {
            TalkCondition.fncRevDontLike = new funcDelegate(TalkCondition.chkRevDontLike);
        }
        // ID 21 is RevDontLike: 21 - 13 = 8, the forward DontLike.
        array23[num22] = TalkCondition.fncRevDontLike;
        funcDelegate[] array24 = array;
        int num23 = 22;
        if (TalkCondition.fncRevFriend == null)
        {
            TalkCondition.fncRevFriend = new funcDelegate(TalkCondition.chkRevFriend);
        }
        // ID 22 is RevFriend, the twin of ID 9 (22 - 13).
        array24[num23] = TalkCondition.fncRevFriend;
        funcDelegate[] array25 = array;
        int num24 = 23;
        if (TalkCondition.fncRevDisagreeable == null)
        {
            TalkCondition.fncRevDisagreeable = new funcDelegate(TalkCondition.chkRevDisagreeable);
        }
        // ID 23 is RevDisagreeable, the twin of ID 10.
        array25[num24] = TalkCondition.fncRevDisagreeable;
        funcDelegate[] array26 = array;
        int num25 = 24;
        if (TalkCondition.fncRevGoodFriend == null)
        {
            TalkCondition.fncRevGoodFriend = new funcDelegate(TalkCondition.chkRevGoodFriend);
        }
        // ID 24 is RevGoodFriend, the twin of ID 11.
        array26[num25] = TalkCondition.fncRevGoodFriend;
        funcDelegate[] array27 = array;
        int num26 = 25;
        if (TalkCondition.fncRevRival == null)
        {
            TalkCondition.fncRevRival = new funcDelegate(TalkCondition.chkRevRival);
        }
        // ID 25 is RevRival, the twin of ID 12.
        array27[num26] = TalkCondition.fncRevRival;
        funcDelegate[] array28 = array;
        int num27 = 26;
        if (TalkCondition.fncRevBestFriend == null)
        {
            TalkCondition.fncRevBestFriend = new funcDelegate(TalkCondition.chkRevBestFriend);
        }
        // ID 26 is RevBestFriend, the twin of ID 13.
        array28[num27] = TalkCondition.fncRevBestFriend;
        funcDelegate[] array29 = array;
        int num28 = 27;
        if (TalkCondition.fncRevFreshLover == null)
        {
            TalkCondition.fncRevFreshLover = new funcDelegate(TalkCondition.chkRevFreshLover);
        }
        // ID 27 is RevFreshLover, the twin of ID 14.
        array29[num28] = TalkCondition.fncRevFreshLover;
        funcDelegate[] array30 = array;
        int num29 = 28;
        if (TalkCondition.fncRevHandLover == null)
        {
            TalkCondition.fncRevHandLover = new funcDelegate(TalkCondition.chkRevHandLover);
        }
        // ID 28 is RevHandLover, the twin of ID 15.
        array30[num29] = TalkCondition.fncRevHandLover;
        funcDelegate[] array31 = array;
        int num30 = 29;
        if (TalkCondition.fncRevKissLover == null)
        {
            TalkCondition.fncRevKissLover = new funcDelegate(TalkCondition.chkRevKissLover);
        }
        // ID 29 is RevKissLover, the twin of ID 16.
        array31[num30] = TalkCondition.fncRevKissLover;
        funcDelegate[] array32 = array;
        int num31 = 30;
        if (TalkCondition.fncRevOldLover == null)
        {
            TalkCondition.fncRevOldLover = new funcDelegate(TalkCondition.chkRevOldLover);
        }
        // ID 30 is RevOldLover, the twin of ID 17 and the last Rev slot.
        array32[num31] = TalkCondition.fncRevOldLover;
        funcDelegate[] array33 = array;
        int num32 = 31;
        if (TalkCondition.fncVeryLike == null)
        {
            TalkCondition.fncVeryLike = new funcDelegate(TalkCondition.chkVeryLike);
        }
        // ID 31 is VeryLike. Its named opposite VeryHate is the next entry.
        array33[num32] = TalkCondition.fncVeryLike;
        funcDelegate[] array34 = array;
        // The index for this slot comes from the constant bitFlag, not a literal. The entry lands
        // on whatever that constant holds. The literal run reaches 31 just before and 33 just
        // after, so this entry belongs at 32. Changing that constant moves this check, and then a
        // different slot goes unfilled or is overwritten.
        int num33 = TalkCondition.bitFlag;
        if (TalkCondition.fncVeryHate == null)
        {
            TalkCondition.fncVeryHate = new funcDelegate(TalkCondition.chkVeryHate);
        }
        // Because this index is read from a field at run time, a text search for the literal 32
        // finds no entry for VeryHate.
        array34[num33] = TalkCondition.fncVeryHate;
        funcDelegate[] array35 = array;
        // IDs 33 to 40 cover date planning: whether tomorrow's date is accepted or refused,
        // whether today is a date day, who the date is with, and whether the meeting area or the
        // date spot has been reached.
        int num34 = 33;
        if (TalkCondition.fncDateTomorrowOK == null)
        {
            TalkCondition.fncDateTomorrowOK = new funcDelegate(TalkCondition.chkDateTomorrowOK);
        }
        // ID 33 is DateTomorrowOK. ID 34 is a separate delegate, not a negation computed here, so
        // both rely on their own methods.
        array35[num34] = TalkCondition.fncDateTomorrowOK;
        funcDelegate[] array36 = array;
        int num35 = 34;
        if (TalkCondition.fncDateTomorrowNO == null)
        {
            TalkCondition.fncDateTomorrowNO = new funcDelegate(TalkCondition.chkDateTomorrowNO);
        }
        // ID 34 is DateTomorrowNO, the refusal counterpart of 33.
        array36[num35] = TalkCondition.fncDateTomorrowNO;
        funcDelegate[] array37 = array;
        int num36 = 35;
        if (TalkCondition.fncDateTodayDate == null)
        {
            TalkCondition.fncDateTodayDate = new funcDelegate(TalkCondition.chkDateTodayDate);
        }
        // ID 35 is DateTodayDate. NoTodayDate at 156 carries its negated name, and AfterDate sits
        // at 144.
        array37[num36] = TalkCondition.fncDateTodayDate;
        funcDelegate[] array38 = array;
        int num37 = 36;
        if (TalkCondition.fncDateYou == null)
        {
            TalkCondition.fncDateYou = new funcDelegate(TalkCondition.chkDateYou);
        }
        // ID 36 is DateYou. Its Not form takes the very next slot.
        array38[num37] = TalkCondition.fncDateYou;
        funcDelegate[] array39 = array;
        int num38 = 37;
        if (TalkCondition.fncNotDateYou == null)
        {
            TalkCondition.fncNotDateYou = new funcDelegate(TalkCondition.chkNotDateYou);
        }
        // ID 37 is NotDateYou, directly after its positive at 36.
        array39[num38] = TalkCondition.fncNotDateYou;
        funcDelegate[] array40 = array;
        int num39 = 38;
        if (TalkCondition.fncDateWaitArea == null)
        {
            TalkCondition.fncDateWaitArea = new funcDelegate(TalkCondition.chkDateWaitArea);
        }
        // ID 38 is DateWaitArea, with NotDateWaitArea at 39.
        array40[num39] = TalkCondition.fncDateWaitArea;
        funcDelegate[] array41 = array;
        int num40 = 39;
        if (TalkCondition.fncNotDateWaitArea == null)
        {
            TalkCondition.fncNotDateWaitArea = new funcDelegate(TalkCondition.chkNotDateWaitArea);
        }
        // ID 39 is NotDateWaitArea, the Not form of 38.
        array41[num40] = TalkCondition.fncNotDateWaitArea;
        funcDelegate[] array42 = array;
        int num41 = 40;
        if (TalkCondition.fncArrivalDateSpot == null)
        {
            TalkCondition.fncArrivalDateSpot = new funcDelegate(TalkCondition.chkArrivalDateSpot);
        }
        // ID 40 is ArrivalDateSpot, the general arrival check. Per-location arrival checks run
        // from 498 to 510, plus 515.
        array42[num41] = TalkCondition.fncArrivalDateSpot;
        funcDelegate[] array43 = array;
        int num42 = 41;
        // IDs 41 to 48 are the temple master and slave roles. The first four test the listener
        // ("You") as a candidate. The next four test the current holder.
        if (TalkCondition.fncYouPriestMasterCandidate == null)
        {
            TalkCondition.fncYouPriestMasterCandidate = new funcDelegate(TalkCondition.chkYouPriestMasterCandidate);
        }
        // ID 41. Each candidate check maps to its current-holder check at ID + 4, so 41 pairs with
        // PriestMaster at 45.
        array43[num42] = TalkCondition.fncYouPriestMasterCandidate;
        funcDelegate[] array44 = array;
        int num43 = 42;
        if (TalkCondition.fncYouMikoMasterCandidate == null)
        {
            TalkCondition.fncYouMikoMasterCandidate = new funcDelegate(TalkCondition.chkYouMikoMasterCandidate);
        }
        // ID 42 is MikoMasterCandidate; 42 + 4 = 46, MikoMaster.
        array44[num43] = TalkCondition.fncYouMikoMasterCandidate;
        funcDelegate[] array45 = array;
        int num44 = 43;
        if (TalkCondition.fncYouPriestSlaveCandidate == null)
        {
            TalkCondition.fncYouPriestSlaveCandidate = new funcDelegate(TalkCondition.chkYouPriestSlaveCandidate);
        }
        // ID 43 is PriestSlaveCandidate; 43 + 4 = 47, PriestSlave.
        array45[num44] = TalkCondition.fncYouPriestSlaveCandidate;
        funcDelegate[] array46 = array;
        int num45 = 44;
        if (TalkCondition.fncYouMikoSlaveCandidate == null)
        {
            TalkCondition.fncYouMikoSlaveCandidate = new funcDelegate(TalkCondition.chkYouMikoSlaveCandidate);
        }
        // ID 44 is MikoSlaveCandidate; 44 + 4 = 48, which is bound to chkMikoMaSlave.
        array46[num45] = TalkCondition.fncYouMikoSlaveCandidate;
        funcDelegate[] array47 = array;
        int num46 = 45;
        if (TalkCondition.fncPriestMaster == null)
        {
            TalkCondition.fncPriestMaster = new funcDelegate(TalkCondition.chkPriestMaster);
        }
        // ID 45 is PriestMaster, the holder that matches candidate 41.
        array47[num46] = TalkCondition.fncPriestMaster;
        funcDelegate[] array48 = array;
        int num47 = 46;
        if (TalkCondition.fncMikoMaster == null)
        {
            TalkCondition.fncMikoMaster = new funcDelegate(TalkCondition.chkMikoMaster);
        }
        // ID 46 is MikoMaster, the holder that matches candidate 42.
        array48[num47] = TalkCondition.fncMikoMaster;
        funcDelegate[] array49 = array;
        int num48 = 47;
        if (TalkCondition.fncPriestSlave == null)
        {
            TalkCondition.fncPriestSlave = new funcDelegate(TalkCondition.chkPriestSlave);
        }
        // ID 47 is PriestSlave, matching candidate 43. Other temple slave checks sit at 201 and
        // 202.
        array49[num48] = TalkCondition.fncPriestSlave;
        funcDelegate[] array50 = array;
        int num49 = 48;
        if (TalkCondition.fncMikoMaSlave == null)
        {
            TalkCondition.fncMikoMaSlave = new funcDelegate(TalkCondition.chkMikoMaSlave);
        }
        // ID 48 is chkMikoMaSlave, matching candidate 44. The name is used exactly as written in
        // both the field and the method.
        array50[num49] = TalkCondition.fncMikoMaSlave;
        funcDelegate[] array51 = array;
        int num50 = 49;
        // IDs 49 to 58 test home, maternity, marriage, singleness and player-character status,
        // mostly as matched Me/You pairs.
        if (TalkCondition.fncMyHome == null)
        {
            TalkCondition.fncMyHome = new funcDelegate(TalkCondition.chkMyHome);
        }
        // ID 49 is MyHome. The listener-side home checks are at 159 (ListenerHome) and 265
        // (NotYouHome).
        array51[num50] = TalkCondition.fncMyHome;
        funcDelegate[] array52 = array;
        int num51 = 50;
        if (TalkCondition.fncYouMaternity == null)
        {
            TalkCondition.fncYouMaternity = new funcDelegate(TalkCondition.chkYouMaternity);
        }
        // ID 50 is YouMaternity. This pair runs You then Me, the reverse of the marriage pair at
        // 53 and 54.
        array52[num51] = TalkCondition.fncYouMaternity;
        funcDelegate[] array53 = array;
        int num52 = 51;
        if (TalkCondition.fncMeMaternity == null)
        {
            TalkCondition.fncMeMaternity = new funcDelegate(TalkCondition.chkMeMaternity);
        }
        // ID 51 is MeMaternity, the speaker side of 50.
        array53[num52] = TalkCondition.fncMeMaternity;
        funcDelegate[] array54 = array;
        int num53 = 52;
        if (TalkCondition.fncNotAllMaternity == null)
        {
            TalkCondition.fncNotAllMaternity = new funcDelegate(TalkCondition.chkNotAllMaternity);
        }
        // ID 52 is NotAllMaternity: one check covers both characters rather than a negation for
        // each side.
        array54[num53] = TalkCondition.fncNotAllMaternity;
        funcDelegate[] array55 = array;
        int num54 = 53;
        if (TalkCondition.fncMeMarriaged == null)
        {
            TalkCondition.fncMeMarriaged = new funcDelegate(TalkCondition.chkMeMarriaged);
        }
        // ID 53 is MeMarriaged. Here the speaker comes before the listener.
        array55[num54] = TalkCondition.fncMeMarriaged;
        funcDelegate[] array56 = array;
        int num55 = 54;
        if (TalkCondition.fncYouMarriaged == null)
        {
            TalkCondition.fncYouMarriaged = new funcDelegate(TalkCondition.chkYouMarriaged);
        }
        // ID 54 is YouMarriaged. The negated-name NotYouHusband at 468 is a related listener
        // check.
        array56[num55] = TalkCondition.fncYouMarriaged;
        funcDelegate[] array57 = array;
        int num56 = 55;
        if (TalkCondition.fncMeSingle == null)
        {
            TalkCondition.fncMeSingle = new funcDelegate(TalkCondition.chkMeSingle);
        }
        // ID 55 is MeSingle, the speaker side of the single pair.
        array57[num56] = TalkCondition.fncMeSingle;
        funcDelegate[] array58 = array;
        int num57 = 56;
        if (TalkCondition.fncYouSingle == null)
        {
            TalkCondition.fncYouSingle = new funcDelegate(TalkCondition.chkYouSingle);
        }
        // ID 56 is YouSingle, the listener side.
        array58[num57] = TalkCondition.fncYouSingle;
        funcDelegate[] array59 = array;
        int num58 = 57;
        if (TalkCondition.fncMePC == null)
        {
            TalkCondition.fncMePC = new funcDelegate(TalkCondition.chkMePC);
        }
        // ID 57 is MePC. A negated-name version, MeNotPC, is at 493, and MeNPC is at 351.
        array59[num58] = TalkCondition.fncMePC;
        funcDelegate[] array60 = array;
        int num59 = 58;
        if (TalkCondition.fncYouPC == null)
        {
            TalkCondition.fncYouPC = new funcDelegate(TalkCondition.chkYouPC);
        }
        // ID 58 is YouPC. YouNPC sits at 355 and AllNPC at 278.
        array60[num59] = TalkCondition.fncYouPC;
        funcDelegate[] array61 = array;
        int num60 = 59;
        // IDs 59 to 63 are area checks: fishing, home town, shop street, temple and farm.
        if (TalkCondition.fncAreaFishing == null)
        {
            TalkCondition.fncAreaFishing = new funcDelegate(TalkCondition.chkAreaFishing);
        }
        // ID 59 is AreaFishing. Fishing also appears at 206 (YouHaveFishMaster) and 498
        // (ArrivalDateFishing).
        array61[num60] = TalkCondition.fncAreaFishing;
        funcDelegate[] array62 = array;
        // This index also comes from a constant (GoldTraining) and not a literal. It sits between
        // 59 and 61, so the home-town check belongs at 60. If the constant holds a different
        // value, slot 60 is left null and another slot is overwritten.
        int goldTraining = TalkCondition.GoldTraining;
        if (TalkCondition.fncAreaHomeTown == null)
        {
            TalkCondition.fncAreaHomeTown = new funcDelegate(TalkCondition.chkAreaHomeTown);
        }
        // As with ID 32, a search for the literal 60 finds nothing here. The home-town check is
        // reached only through the value of GoldTraining.
        array62[goldTraining] = TalkCondition.fncAreaHomeTown;
        funcDelegate[] array63 = array;
        int num61 = 61;
        if (TalkCondition.fncAreaShopStreat == null)
        {
            TalkCondition.fncAreaShopStreat = new funcDelegate(TalkCondition.chkAreaShopStreat);
        }
        // ID 61 is AreaShopStreat, spelled the same way in both the field and the method.
        array63[num61] = TalkCondition.fncAreaShopStreat;
        funcDelegate[] array64 = array;
        int num62 = 62;
        if (TalkCondition.fncAreaTemple == null)
        {
            TalkCondition.fncAreaTemple = new funcDelegate(TalkCondition.chkAreaTemple);
        }
        // ID 62 is AreaTemple. The speaker-side MeNotInTemple is at 290, and zone_temples at the
        // end of this constructor lists four temple-zone areas.
        array64[num62] = TalkCondition.fncAreaTemple;
        funcDelegate[] array65 = array;
        int num63 = 63;
        if (TalkCondition.fncAreaFarm == null)
        {
            TalkCondition.fncAreaFarm = new funcDelegate(TalkCondition.chkAreaFarm);
        }
        // ID 63 is AreaFarm. The job-side farm checks are YouFarm at 69 and YouNotFarmer at 445.
        array65[num63] = TalkCondition.fncAreaFarm;
        funcDelegate[] array66 = array;
        int num64 = 64;
        // IDs 64 to 74 are job checks for the listener, then one for the speaker at 74
        // (MeTraveler).
        if (TalkCondition.fncYouFighter == null)
        {
            TalkCondition.fncYouFighter = new funcDelegate(TalkCondition.chkYouFighter);
        }
        // ID 64 is YouFighter. TodayFighter at 188 and the MyFight/YouFight pair at 268 and 269
        // are separate entries.
        array66[num64] = TalkCondition.fncYouFighter;
        funcDelegate[] array67 = array;
        int num65 = 65;
        if (TalkCondition.fncYouTemple == null)
        {
            TalkCondition.fncYouTemple = new funcDelegate(TalkCondition.chkYouTemple);
        }
        // ID 65 is YouTemple, a job check distinct from the area check at 62.
        array67[num65] = TalkCondition.fncYouTemple;
        funcDelegate[] array68 = array;
        int num66 = 66;
        if (TalkCondition.fncYouKnight == null)
        {
            TalkCondition.fncYouKnight = new funcDelegate(TalkCondition.chkYouKnight);
        }
        // ID 66 is YouKnight. MeKnight is at 313, and the top-knight pair at 308 and 309.
        array68[num66] = TalkCondition.fncYouKnight;
        funcDelegate[] array69 = array;
        int num67 = 67;
        if (TalkCondition.fncYouStriker == null)
        {
            TalkCondition.fncYouStriker = new funcDelegate(TalkCondition.chkYouStriker);
        }
        // ID 67 is YouStriker. The speaker's striker check, SpkStriker, is at 316.
        array69[num67] = TalkCondition.fncYouStriker;
        funcDelegate[] array70 = array;
        int num68 = 68;
        if (TalkCondition.fncYouGunner == null)
        {
            TalkCondition.fncYouGunner = new funcDelegate(TalkCondition.chkYouGunner);
        }
        // ID 68 is YouGunner. MeGunner is at 312, and the top-gunner pair at 306 and 307.
        array70[num68] = TalkCondition.fncYouGunner;
        funcDelegate[] array71 = array;
        int num69 = 69;
        if (TalkCondition.fncYouFarm == null)
        {
            TalkCondition.fncYouFarm = new funcDelegate(TalkCondition.chkYouFarm);
        }
        // ID 69 is YouFarm. YouNotFarmer at 445 carries the negated name.
        array71[num69] = TalkCondition.fncYouFarm;
        funcDelegate[] array72 = array;
        int num70 = 70;
        if (TalkCondition.fncYouTraveler == null)
        {
            TalkCondition.fncYouTraveler = new funcDelegate(TalkCondition.chkYouTraveler);
        }
        // ID 70 is YouTraveler. Its Not form by name, YouNotTraveler, is at 286.
        array72[num70] = TalkCondition.fncYouTraveler;
        funcDelegate[] array73 = array;
        int num71 = 71;
        if (TalkCondition.fncYouKing == null)
        {
            TalkCondition.fncYouKing = new funcDelegate(TalkCondition.chkYouKing);
        }
        // ID 71 is YouKing. The wider KingOrPrince pair is at 302 and 303, and ErrorKingMarry is
        // at 116.
        array73[num71] = TalkCondition.fncYouKing;
        funcDelegate[] array74 = array;
        int num72 = 72;
        if (TalkCondition.fncYouBar == null)
        {
            TalkCondition.fncYouBar = new funcDelegate(TalkCondition.chkYouBar);
        }
        // ID 72 is YouBar, a job check. PlaceBar at 263 and MeNotInBar at 287 are place checks.
        array74[num72] = TalkCondition.fncYouBar;
        funcDelegate[] array75 = array;
        int num73 = 73;
        if (TalkCondition.fncYouBook == null)
        {
            TalkCondition.fncYouBook = new funcDelegate(TalkCondition.chkYouBook);
        }
        // ID 73 is YouBook. The book quest checks start at 140.
        array75[num73] = TalkCondition.fncYouBook;
        funcDelegate[] array76 = array;
        int num74 = 74;
        if (TalkCondition.fncMeTraveler == null)
        {
            TalkCondition.fncMeTraveler = new funcDelegate(TalkCondition.chkMeTraveler);
        }
        // ID 74 is MeTraveler, the one speaker entry in this job run. MeNotTraveler is at 361.
        array76[num74] = TalkCondition.fncMeTraveler;
        funcDelegate[] array77 = array;
        int num75 = 75;
        // IDs 75 to 82 react to a change in the listener's look or to rare equipment they wear.
        if (TalkCondition.fncYouLabel == null)
        {
            TalkCondition.fncYouLabel = new funcDelegate(TalkCondition.chkYouLabel);
        }
        // ID 75 is YouLabel, the first of the look checks.
        array77[num75] = TalkCondition.fncYouLabel;
        funcDelegate[] array78 = array;
        int num76 = 76;
        if (TalkCondition.fncYouChangeStyle == null)
        {
            TalkCondition.fncYouChangeStyle = new funcDelegate(TalkCondition.chkYouChangeStyle);
        }
        // ID 76 is YouChangeStyle. Hair items the speaker holds are checked at 126 and 127.
        array78[num76] = TalkCondition.fncYouChangeStyle;
        funcDelegate[] array79 = array;
        int num77 = 77;
        if (TalkCondition.fncYouChangeColor == null)
        {
            TalkCondition.fncYouChangeColor = new funcDelegate(TalkCondition.chkYouChangeColor);
        }
        // ID 77 is YouChangeColor, the colour counterpart of 76.
        array79[num77] = TalkCondition.fncYouChangeColor;
        funcDelegate[] array80 = array;
        int num78 = 78;
        if (TalkCondition.fncYouChangeCostume == null)
        {
            TalkCondition.fncYouChangeCostume = new funcDelegate(TalkCondition.chkYouChangeCostume);
        }
        // ID 78 is YouChangeCostume. More change checks, for head, glass and back, are at 469 to
        // 471.
        array80[num78] = TalkCondition.fncYouChangeCostume;
        funcDelegate[] array81 = array;
        int num79 = 79;
        if (TalkCondition.fncYouChangeBeard == null)
        {
            TalkCondition.fncYouChangeBeard = new funcDelegate(TalkCondition.chkYouChangeBeard);
        }
        // ID 79 is YouChangeBeard.
        array81[num79] = TalkCondition.fncYouChangeBeard;
        funcDelegate[] array82 = array;
        int num80 = 80;
        if (TalkCondition.fncYouChangeAccessory == null)
        {
            TalkCondition.fncYouChangeAccessory = new funcDelegate(TalkCondition.chkYouChangeAccessory);
        }
        // ID 80 is YouChangeAccessory. The accessory checks NoOutAccessory (180) and
        // MeOutAccessory (282) are separate.
        array82[num80] = TalkCondition.fncYouChangeAccessory;
        funcDelegate[] array83 = array;
        int num81 = 81;
        if (TalkCondition.fncYouEquipRareWeapon == null)
        {
            TalkCondition.fncYouEquipRareWeapon = new funcDelegate(TalkCondition.chkYouEquipRareWeapon);
        }
        // ID 81 is YouEquipRareWeapon.
        array83[num81] = TalkCondition.fncYouEquipRareWeapon;
        funcDelegate[] array84 = array;
        int num82 = 82;
        if (TalkCondition.fncYouEquipRareCostume == null)
        {
            TalkCondition.fncYouEquipRareCostume = new funcDelegate(TalkCondition.chkYouEquipRareCostume);
        }
        // ID 82 is YouEquipRareCostume. The plain costume-equip check is at 124.
        array84[num82] = TalkCondition.fncYouEquipRareCostume;
        funcDelegate[] array85 = array;
        int num83 = 83;
        // IDs 83 to 89 cover battle results and whether the time is before or after a battle. The
        // result checks come as You/Me pairs.
        if (TalkCondition.fncYouWinBattle == null)
        {
            TalkCondition.fncYouWinBattle = new funcDelegate(TalkCondition.chkYouWinBattle);
        }
        // ID 83 is YouWinBattle. The four result IDs follow 83 + 2×(Me) + (lose), so MeLoseBattle
        // is 83 + 2 + 1 = 86.
        array85[num83] = TalkCondition.fncYouWinBattle;
        funcDelegate[] array86 = array;
        int num84 = 84;
        if (TalkCondition.fncYouLoseBattle == null)
        {
            TalkCondition.fncYouLoseBattle = new funcDelegate(TalkCondition.chkYouLoseBattle);
        }
        // ID 84 is YouLoseBattle: 83 + 0 + 1.
        array86[num84] = TalkCondition.fncYouLoseBattle;
        funcDelegate[] array87 = array;
        int num85 = 85;
        if (TalkCondition.fncMeWinBattle == null)
        {
            TalkCondition.fncMeWinBattle = new funcDelegate(TalkCondition.chkMeWinBattle);
        }
        // ID 85 is MeWinBattle: 83 + 2 + 0.
        array87[num85] = TalkCondition.fncMeWinBattle;
        funcDelegate[] array88 = array;
        int num86 = 86;
        if (TalkCondition.fncMeLoseBattle == null)
        {
            TalkCondition.fncMeLoseBattle = new funcDelegate(TalkCondition.chkMeLoseBattle);
        }
        // ID 86 is MeLoseBattle, the last of the result checks.
        array88[num86] = TalkCondition.fncMeLoseBattle;
        funcDelegate[] array89 = array;
        int num87 = 87;
        if (TalkCondition.fncYouTodayEnemy == null)
        {
            TalkCondition.fncYouTodayEnemy = new funcDelegate(TalkCondition.chkYouTodayEnemy);
        }
        // ID 87 is YouTodayEnemy. NotYouTodayEnemy is at 366.
        array89[num87] = TalkCondition.fncYouTodayEnemy;
        funcDelegate[] array90 = array;
        int num88 = 88;
        if (TalkCondition.fncBeforeBattle == null)
        {
            TalkCondition.fncBeforeBattle = new funcDelegate(TalkCondition.chkBeforeBattle);
        }
        // ID 88 is BeforeBattle. A listener form, YouBeforeBattle, is at 392.
        array90[num88] = TalkCondition.fncBeforeBattle;
        funcDelegate[] array91 = array;
        int num89 = 89;
        if (TalkCondition.fncAfterBattle == null)
        {
            TalkCondition.fncAfterBattle = new funcDelegate(TalkCondition.chkAfterBattle);
        }
        // ID 89 is AfterBattle. Battle-day checks sit at 221 and 394 to 396, and battleDays is set
        // at the end of this constructor.
        array91[num89] = TalkCondition.fncAfterBattle;
        funcDelegate[] array92 = array;
        int num90 = 90;
        // IDs 90 to 96 are life-stage checks (adult, child, student, baby), in You/Me pairs except
        // the baby check.
        if (TalkCondition.fncYouAdult == null)
        {
            TalkCondition.fncYouAdult = new funcDelegate(TalkCondition.chkYouAdult);
        }
        // ID 90 is YouAdult, listener first, the same order as the child and student pairs that
        // follow.
        array92[num90] = TalkCondition.fncYouAdult;
        funcDelegate[] array93 = array;
        int num91 = 91;
        if (TalkCondition.fncMeAdult == null)
        {
            TalkCondition.fncMeAdult = new funcDelegate(TalkCondition.chkMeAdult);
        }
        // ID 91 is MeAdult. SpeakAdult and ListenAdult at 244 and 245 are separate methods.
        array93[num91] = TalkCondition.fncMeAdult;
        funcDelegate[] array94 = array;
        int num92 = 92;
        if (TalkCondition.fncYouChild == null)
        {
            TalkCondition.fncYouChild = new funcDelegate(TalkCondition.chkYouChild);
        }
        // ID 92 is YouChild. ID 191 (TravelOrChild) is another child-related check.
        array94[num92] = TalkCondition.fncYouChild;
        funcDelegate[] array95 = array;
        int num93 = 93;
        if (TalkCondition.fncMeChild == null)
        {
            TalkCondition.fncMeChild = new funcDelegate(TalkCondition.chkMeChild);
        }
        // ID 93 is MeChild, the speaker side of 92.
        array95[num93] = TalkCondition.fncMeChild;
        funcDelegate[] array96 = array;
        int num94 = 94;
        if (TalkCondition.fncYouStudent == null)
        {
            TalkCondition.fncYouStudent = new funcDelegate(TalkCondition.chkYouStudent);
        }
        // ID 94 is YouStudent. Student checks also sit at 328 to 331 and at 363.
        array96[num94] = TalkCondition.fncYouStudent;
        funcDelegate[] array97 = array;
        int num95 = 95;
        if (TalkCondition.fncMeStudent == null)
        {
            TalkCondition.fncMeStudent = new funcDelegate(TalkCondition.chkMeStudent);
        }
        // ID 95 is MeStudent, the speaker side of 94.
        array97[num95] = TalkCondition.fncMeStudent;
        funcDelegate[] array98 = array;
        int num96 = 96;
        if (TalkCondition.fncYoubaby == null)
        {
            TalkCondition.fncYoubaby = new funcDelegate(TalkCondition.chkYoubaby);
        }
        // ID 96 is chkYoubaby. YouNotBaby at 234 carries the negated name.
        array98[num96] = TalkCondition.fncYoubaby;
        funcDelegate[] array99 = array;
        int num97 = 97;
        // IDs 97 to 113 are calendar checks, three consecutive days per festival and then a
        // before/after pair. The digits in each name are kept as they stand. The checks decide
        // which day they match.
        if (TalkCondition.fncDayStar19 == null)
        {
            TalkCondition.fncDayStar19 = new funcDelegate(TalkCondition.chkDayStar19);
        }
        // ID 97 is the first Star day. The five festival blocks start at 97, 100, 103, 106 and
        // 109, three IDs each.
        array99[num97] = TalkCondition.fncDayStar19;
        funcDelegate[] array100 = array;
        int num98 = 98;
        if (TalkCondition.fncDayStar20 == null)
        {
            TalkCondition.fncDayStar20 = new funcDelegate(TalkCondition.chkDayStar20);
        }
        // ID 98 is the second Star day. HandStarDayMask at 164 is an item check with the same Star
        // name.
        array100[num98] = TalkCondition.fncDayStar20;
        funcDelegate[] array101 = array;
        int num99 = 99;
        if (TalkCondition.fncDayStar21 == null)
        {
            TalkCondition.fncDayStar21 = new funcDelegate(TalkCondition.chkDayStar21);
        }
        // ID 99 is the third Star day, the end of the first block.
        array101[num99] = TalkCondition.fncDayStar21;
        funcDelegate[] array102 = array;
        int num100 = 100;
        if (TalkCondition.fncDayFestival07 == null)
        {
            TalkCondition.fncDayFestival07 = new funcDelegate(TalkCondition.chkDayFestival07);
        }
        // ID 100 is the first Festival day, named 07.
        array102[num100] = TalkCondition.fncDayFestival07;
        funcDelegate[] array103 = array;
        int num101 = 101;
        if (TalkCondition.fncDayFestival08 == null)
        {
            TalkCondition.fncDayFestival08 = new funcDelegate(TalkCondition.chkDayFestival08);
        }
        // ID 101 is the second Festival day, named 08.
        array103[num101] = TalkCondition.fncDayFestival08;
        funcDelegate[] array104 = array;
        int num102 = 102;
        if (TalkCondition.fncDayFestival09 == null)
        {
            TalkCondition.fncDayFestival09 = new funcDelegate(TalkCondition.chkDayFestival09);
        }
        // ID 102 is the last Festival day, named 09.
        array104[num102] = TalkCondition.fncDayFestival09;
        funcDelegate[] array105 = array;
        int num103 = 103;
        if (TalkCondition.fncDayNewYear30 == null)
        {
            TalkCondition.fncDayNewYear30 = new funcDelegate(TalkCondition.chkDayNewYear30);
        }
        // ID 103 is the first NewYear entry, named 30. The next two are named 01 and 02, so the
        // block spans the year's turn by name.
        array105[num103] = TalkCondition.fncDayNewYear30;
        funcDelegate[] array106 = array;
        int num104 = 104;
        if (TalkCondition.fncDayNewYear01 == null)
        {
            TalkCondition.fncDayNewYear01 = new funcDelegate(TalkCondition.chkDayNewYear01);
        }
        // ID 104 is NewYear01, the middle of the block.
        array106[num104] = TalkCondition.fncDayNewYear01;
        funcDelegate[] array107 = array;
        int num105 = 105;
        if (TalkCondition.fncDayNewYear02 == null)
        {
            TalkCondition.fncDayNewYear02 = new funcDelegate(TalkCondition.chkDayNewYear02);
        }
        // ID 105 is NewYear02, the last of the block.
        array107[num105] = TalkCondition.fncDayNewYear02;
        funcDelegate[] array108 = array;
        int num106 = 106;
        if (TalkCondition.fncDayWheat04 == null)
        {
            TalkCondition.fncDayWheat04 = new funcDelegate(TalkCondition.chkDayWheat04);
        }
        // ID 106 is the first Wheat day, named 04.
        array108[num106] = TalkCondition.fncDayWheat04;
        funcDelegate[] array109 = array;
        int num107 = 107;
        if (TalkCondition.fncDayWheat05 == null)
        {
            TalkCondition.fncDayWheat05 = new funcDelegate(TalkCondition.chkDayWheat05);
        }
        // ID 107 is Wheat05.
        array109[num107] = TalkCondition.fncDayWheat05;
        funcDelegate[] array110 = array;
        int num108 = 108;
        if (TalkCondition.fncDayWheat06 == null)
        {
            TalkCondition.fncDayWheat06 = new funcDelegate(TalkCondition.chkDayWheat06);
        }
        // ID 108 is Wheat06, the end of the Wheat block.
        array110[num108] = TalkCondition.fncDayWheat06;
        funcDelegate[] array111 = array;
        int num109 = 109;
        if (TalkCondition.fncDayFruit21 == null)
        {
            TalkCondition.fncDayFruit21 = new funcDelegate(TalkCondition.chkDayFruit21);
        }
        // ID 109 is the first Fruit day, named 21.
        array111[num109] = TalkCondition.fncDayFruit21;
        funcDelegate[] array112 = array;
        int num110 = 110;
        if (TalkCondition.fncDayFruit22 == null)
        {
            TalkCondition.fncDayFruit22 = new funcDelegate(TalkCondition.chkDayFruit22);
        }
        // ID 110 is Fruit22.
        array112[num110] = TalkCondition.fncDayFruit22;
        funcDelegate[] array113 = array;
        int num111 = 111;
        if (TalkCondition.fncDayFruit23 == null)
        {
            TalkCondition.fncDayFruit23 = new funcDelegate(TalkCondition.chkDayFruit23);
        }
        // ID 111 is Fruit23, the last of the three-day festival blocks.
        array113[num111] = TalkCondition.fncDayFruit23;
        funcDelegate[] array114 = array;
        int num112 = 112;
        if (TalkCondition.fncDayBeforeEnacon == null)
        {
            TalkCondition.fncDayBeforeEnacon = new funcDelegate(TalkCondition.chkDayBeforeEnacon);
        }
        // ID 112 is DayBeforeEnacon, paired with the after check at 113.
        array114[num112] = TalkCondition.fncDayBeforeEnacon;
        funcDelegate[] array115 = array;
        int num113 = 113;
        if (TalkCondition.fncDayAfterEnacon == null)
        {
            TalkCondition.fncDayAfterEnacon = new funcDelegate(TalkCondition.chkDayAfterEnacon);
        }
        // ID 113 is DayAfterEnacon.
        array115[num113] = TalkCondition.fncDayAfterEnacon;
        funcDelegate[] array116 = array;
        int num114 = 114;
        // IDs 114 and 115 are a You/Me pair.
        if (TalkCondition.fncYouKnown == null)
        {
            TalkCondition.fncYouKnown = new funcDelegate(TalkCondition.chkYouKnown);
        }
        // ID 114 is YouKnown; the listener comes first in this pair.
        array116[num114] = TalkCondition.fncYouKnown;
        funcDelegate[] array117 = array;
        int num115 = 115;
        if (TalkCondition.fncMeKnown == null)
        {
            TalkCondition.fncMeKnown = new funcDelegate(TalkCondition.chkMeKnown);
        }
        // ID 115 is MeKnown, the speaker side of 114.
        array117[num115] = TalkCondition.fncMeKnown;
        funcDelegate[] array118 = array;
        int num116 = 116;
        // IDs 116 to 118 gate marriage talk. Two of them are named after error cases, and one is
        // named for when marriage is allowed.
        if (TalkCondition.fncErrorKingMarry == null)
        {
            TalkCondition.fncErrorKingMarry = new funcDelegate(TalkCondition.chkErrorKingMarry);
        }
        // ID 116 is ErrorKingMarry. The king job check is at 71.
        array118[num116] = TalkCondition.fncErrorKingMarry;
        funcDelegate[] array119 = array;
        int num117 = 117;
        if (TalkCondition.fncErrorKnightMarry == null)
        {
            TalkCondition.fncErrorKnightMarry = new funcDelegate(TalkCondition.chkErrorKnightMarry);
        }
        // ID 117 is ErrorKnightMarry. The knight job check is at 66.
        array119[num117] = TalkCondition.fncErrorKnightMarry;
        funcDelegate[] array120 = array;
        int num118 = 118;
        if (TalkCondition.fncEnableMarry == null)
        {
            TalkCondition.fncEnableMarry = new funcDelegate(TalkCondition.chkEnableMarry);
        }
        // ID 118 is EnableMarry. Other marriage-gating entries are NotMarStriker (187) and
        // NotMarriageJob (192).
        array120[num118] = TalkCondition.fncEnableMarry;
        funcDelegate[] array121 = array;
        int num119 = 119;
        // ID 119 tests the listener's held item. The "MeHand" checks that follow test the
        // speaker's held item.
        if (TalkCondition.fncYouHandItem == null)
        {
            TalkCondition.fncYouHandItem = new funcDelegate(TalkCondition.chkYouHandItem);
        }
        // ID 119 is YouHandItem. The quality of the listener's held item is tested at 454 and 456.
        array121[num119] = TalkCondition.fncYouHandItem;
        funcDelegate[] array122 = array;
        // This index comes from the constant GoldArena and not a literal. It falls between 119 and
        // 121, so the bento check belongs at 120. A different constant value leaves slot 120 null
        // and overwrites another slot.
        int goldArena = TalkCondition.GoldArena;
        if (TalkCondition.fncMeHandBento == null)
        {
            TalkCondition.fncMeHandBento = new funcDelegate(TalkCondition.chkMeHandBento);
        }
        // A search for the literal 120 finds nothing here. Slot 120 is reached only through the
        // value of GoldArena.
        array122[goldArena] = TalkCondition.fncMeHandBento;
        funcDelegate[] array123 = array;
        int num120 = 121;
        if (TalkCondition.fncMeHandPerfume == null)
        {
            TalkCondition.fncMeHandPerfume = new funcDelegate(TalkCondition.chkMeHandPerfume);
        }
        // ID 121 is MeHandPerfume. NotMyHandPerfume at 537 carries the negated name.
        array123[num120] = TalkCondition.fncMeHandPerfume;
        funcDelegate[] array124 = array;
        int num121 = 122;
        if (TalkCondition.fncMeHandCostume == null)
        {
            TalkCondition.fncMeHandCostume = new funcDelegate(TalkCondition.chkMeHandCostume);
        }
        // ID 122 is MeHandCostume. The other "speaker holds" checks are glass 530, shoulder 531,
        // head 472 and hip 496.
        array124[num121] = TalkCondition.fncMeHandCostume;
        funcDelegate[] array125 = array;
        int num122 = 123;
        if (TalkCondition.fncMeHandAccessory == null)
        {
            TalkCondition.fncMeHandAccessory = new funcDelegate(TalkCondition.chkMeHandAccessory);
        }
        // ID 123 is MeHandAccessory.
        array125[num122] = TalkCondition.fncMeHandAccessory;
        funcDelegate[] array126 = array;
        int num123 = 124;
        if (TalkCondition.fncYouEquipCostume == null)
        {
            TalkCondition.fncYouEquipCostume = new funcDelegate(TalkCondition.chkYouEquipCostume);
        }
        // ID 124 is YouEquipCostume. YouNotEquipCostume is at 532.
        array126[num123] = TalkCondition.fncYouEquipCostume;
        funcDelegate[] array127 = array;
        int num124 = 125;
        if (TalkCondition.fncYouEquipGlass == null)
        {
            TalkCondition.fncYouEquipGlass = new funcDelegate(TalkCondition.chkYouEquipGlass);
        }
        // ID 125 is YouEquipGlass. YouNotEquipGlass is at 533.
        array127[num124] = TalkCondition.fncYouEquipGlass;
        funcDelegate[] array128 = array;
        int num125 = 126;
        if (TalkCondition.fncMeHandHairColor == null)
        {
            TalkCondition.fncMeHandHairColor = new funcDelegate(TalkCondition.chkMeHandHairColor);
        }
        // ID 126 is MeHandHairColor, matched on the listener side by YouChangeColor at 77.
        array128[num125] = TalkCondition.fncMeHandHairColor;
        funcDelegate[] array129 = array;
        int num126 = 127;
        if (TalkCondition.fncMeHandHairStyle == null)
        {
            TalkCondition.fncMeHandHairStyle = new funcDelegate(TalkCondition.chkMeHandHairStyle);
        }
        // ID 127 is MeHandHairStyle, matched by YouChangeStyle at 76.
        array129[num126] = TalkCondition.fncMeHandHairStyle;
        funcDelegate[] array130 = array;
        int num127 = 128;
        if (TalkCondition.fncMeHandFood == null)
        {
            TalkCondition.fncMeHandFood = new funcDelegate(TalkCondition.chkMeHandFood);
        }
        // ID 128 is MeHandFood. The carried-food checks at 546 to 552 are separate methods.
        array130[num127] = TalkCondition.fncMeHandFood;
        funcDelegate[] array131 = array;
        int num128 = 129;
        if (TalkCondition.fncMeHandCook == null)
        {
            TalkCondition.fncMeHandCook = new funcDelegate(TalkCondition.chkMeHandCook);
        }
        // ID 129 is MeHandCook.
        array131[num128] = TalkCondition.fncMeHandCook;
        funcDelegate[] array132 = array;
        int num129 = 130;
        if (TalkCondition.fncMeHandAmulet == null)
        {
            TalkCondition.fncMeHandAmulet = new funcDelegate(TalkCondition.chkMeHandAmulet);
        }
        // ID 130 is MeHandAmulet. NotMeHandAmulet is at 425.
        array132[num129] = TalkCondition.fncMeHandAmulet;
        funcDelegate[] array133 = array;
        int num130 = 131;
        if (TalkCondition.fncMeHandRing == null)
        {
            TalkCondition.fncMeHandRing = new funcDelegate(TalkCondition.chkMeHandRing);
        }
        // ID 131 is MeHandRing.
        array133[num130] = TalkCondition.fncMeHandRing;
        funcDelegate[] array134 = array;
        int num131 = 132;
        // IDs 132 to 143 cover friendship thresholds, dungeon area and timing, dungeon joining,
        // and new or ongoing quests from the book and the bar.
        if (TalkCondition.fncYouNearFriend == null)
        {
            TalkCondition.fncYouNearFriend = new funcDelegate(TalkCondition.chkYouNearFriend);
        }
        // ID 132 is YouNearFriend, followed by YouOverFriend at 133. YouOverGoodFriend is at 177.
        array134[num131] = TalkCondition.fncYouNearFriend;
        funcDelegate[] array135 = array;
        int num132 = 133;
        if (TalkCondition.fncYouOverFriend == null)
        {
            TalkCondition.fncYouOverFriend = new funcDelegate(TalkCondition.chkYouOverFriend);
        }
        // ID 133 is YouOverFriend.
        array135[num132] = TalkCondition.fncYouOverFriend;
        funcDelegate[] array136 = array;
        int num133 = 134;
        if (TalkCondition.fncAreaDungeon == null)
        {
            TalkCondition.fncAreaDungeon = new funcDelegate(TalkCondition.chkAreaDungeon);
        }
        // ID 134 is AreaDungeon.
        array136[num133] = TalkCondition.fncAreaDungeon;
        funcDelegate[] array137 = array;
        int num134 = 135;
        if (TalkCondition.fncBeforeDungeon == null)
        {
            TalkCondition.fncBeforeDungeon = new funcDelegate(TalkCondition.chkBeforeDungeon);
        }
        // ID 135 is BeforeDungeon, paired with AfterDungeon at 136.
        array137[num134] = TalkCondition.fncBeforeDungeon;
        funcDelegate[] array138 = array;
        int num135 = 136;
        if (TalkCondition.fncAfterDungeon == null)
        {
            TalkCondition.fncAfterDungeon = new funcDelegate(TalkCondition.chkAfterDungeon);
        }
        // ID 136 is AfterDungeon.
        array138[num135] = TalkCondition.fncAfterDungeon;
        funcDelegate[] array139 = array;
        int num136 = 137;
        if (TalkCondition.fncYouMyBaby == null)
        {
            TalkCondition.fncYouMyBaby = new funcDelegate(TalkCondition.chkYouMyBaby);
        }
        // ID 137 is YouMyBaby.
        array139[num136] = TalkCondition.fncYouMyBaby;
        funcDelegate[] array140 = array;
        int num137 = 138;
        if (TalkCondition.fncYouJoinDungeon == null)
        {
            TalkCondition.fncYouJoinDungeon = new funcDelegate(TalkCondition.chkYouJoinDungeon);
        }
        // ID 138 is YouJoinDungeon. YouDungeonMate at 240 is another dungeon-party check.
        array140[num137] = TalkCondition.fncYouJoinDungeon;
        funcDelegate[] array141 = array;
        int num138 = 139;
        if (TalkCondition.fncCanJoinDungeon == null)
        {
            TalkCondition.fncCanJoinDungeon = new funcDelegate(TalkCondition.chkCanJoinDungeon);
        }
        // ID 139 is CanJoinDungeon. NotExploreDungeon at 299 and SpkEmptyDungeon at 253 are also
        // dungeon checks.
        array141[num138] = TalkCondition.fncCanJoinDungeon;
        funcDelegate[] array142 = array;
        int num139 = 140;
        if (TalkCondition.fncNewBookQuest == null)
        {
            TalkCondition.fncNewBookQuest = new funcDelegate(TalkCondition.chkNewBookQuest);
        }
        // ID 140 is the slot-1 NewBookQuest. NotNewBookQuest is at 383, and slots 2 to 4 are at
        // 481, 482 and 539.
        array142[num139] = TalkCondition.fncNewBookQuest;
        funcDelegate[] array143 = array;
        int num140 = 141;
        if (TalkCondition.fncNewBarQuest == null)
        {
            TalkCondition.fncNewBarQuest = new funcDelegate(TalkCondition.chkNewBarQuest);
        }
        // ID 141 is NewBarQuest. NotNewBarQuest is at 384, and slots 2 to 4 are at 479, 480 and
        // 538.
        array143[num140] = TalkCondition.fncNewBarQuest;
        funcDelegate[] array144 = array;
        int num141 = 142;
        if (TalkCondition.fncNowBookQuest == null)
        {
            TalkCondition.fncNowBookQuest = new funcDelegate(TalkCondition.chkNowBookQuest);
        }
        // ID 142 is NowBookQuest. Slots 2 to 4 are at 487, 488 and 540.
        array144[num141] = TalkCondition.fncNowBookQuest;
        funcDelegate[] array145 = array;
        int num142 = 143;
        if (TalkCondition.fncNowBarQuest == null)
        {
            TalkCondition.fncNowBarQuest = new funcDelegate(TalkCondition.chkNowBarQuest);
        }
        // ID 143 is NowBarQuest. Slots 2 to 4 are at 489, 490 and 541.
        array145[num142] = TalkCondition.fncNowBarQuest;
        funcDelegate[] array146 = array;
        int num143 = 144;
        if (TalkCondition.fncAfterDate == null)
        {
            TalkCondition.fncAfterDate = new funcDelegate(TalkCondition.chkAfterDate);
        }
        // ID 144 is AfterDate, which follows the date checks at 33 to 40 by name.
        array146[num143] = TalkCondition.fncAfterDate;
        funcDelegate[] array147 = array;
        int num144 = 145;
        if (TalkCondition.fncMeEngaged == null)
        {
            TalkCondition.fncMeEngaged = new funcDelegate(TalkCondition.chkMeEngaged);
        }
        // ID 145 is MeEngaged. The Fiance tier is at 18.
        array147[num144] = TalkCondition.fncMeEngaged;
        funcDelegate[] array148 = array;
        int num145 = 146;
        if (TalkCondition.fncEqualSex == null)
        {
            TalkCondition.fncEqualSex = new funcDelegate(TalkCondition.chkEqualSex);
        }
        // ID 146 is EqualSex. All the other sex checks sit at 1 to 5.
        array148[num145] = TalkCondition.fncEqualSex;
        funcDelegate[] array149 = array;
        int num146 = 147;
        if (TalkCondition.fncMeElite == null)
        {
            TalkCondition.fncMeElite = new funcDelegate(TalkCondition.chkMeElite);
        }
        // ID 147 is MeElite. NotElite is at 273, and the listener pair YouElite and YouNotElite is
        // at 443 and 444.
        array149[num146] = TalkCondition.fncMeElite;
        funcDelegate[] array150 = array;
        int num147 = 148;
        if (TalkCondition.fncYouChildMeParent == null)
        {
            TalkCondition.fncYouChildMeParent = new funcDelegate(TalkCondition.chkYouChildMeParent);
        }
        // ID 148 is YouChildMeParent. The reversed roles, YouParentMeChild, are at 166.
        array150[num147] = TalkCondition.fncYouChildMeParent;
        funcDelegate[] array151 = array;
        int num148 = 149;
        if (TalkCondition.fncMeHandMild == null)
        {
            TalkCondition.fncMeHandMild = new funcDelegate(TalkCondition.chkMeHandMild);
        }
        // ID 149 is MeHandMild.
        array151[num148] = TalkCondition.fncMeHandMild;
        funcDelegate[] array152 = array;
        int num149 = 150;
        if (TalkCondition.fncMeHandToy == null)
        {
            TalkCondition.fncMeHandToy = new funcDelegate(TalkCondition.chkMeHandToy);
        }
        // ID 150 is MeHandToy.
        array152[num149] = TalkCondition.fncMeHandToy;
        funcDelegate[] array153 = array;
        int num150 = 151;
        // The field name here starts with a lower-case "ok", while the method is
        // chkOkLoveNextStep. Rename the field and the method together, because both are referenced
        // by name.
        if (TalkCondition.fncokLoveNextStep == null)
        {
            TalkCondition.fncokLoveNextStep = new funcDelegate(TalkCondition.chkOkLoveNextStep);
        }
        // ID 151. Its neighbour OkMinusNextStep at 152 and errLoveNextStep at 158 share the
        // NextStep naming.
        array153[num150] = TalkCondition.fncokLoveNextStep;
        funcDelegate[] array154 = array;
        int num151 = 152;
        if (TalkCondition.fncOkMinusNextStep == null)
        {
            TalkCondition.fncOkMinusNextStep = new funcDelegate(TalkCondition.chkOkMinusNextStep);
        }
        // ID 152 is OkMinusNextStep, the second NextStep check.
        array154[num151] = TalkCondition.fncOkMinusNextStep;
        funcDelegate[] array155 = array;
        int num152 = 153;
        if (TalkCondition.fncYouLover1_4 == null)
        {
            TalkCondition.fncYouLover1_4 = new funcDelegate(TalkCondition.chkYouLover1_4);
        }
        // ID 153 is YouLover1_4. A similarly named YouLover1_3 is at 205.
        array155[num152] = TalkCondition.fncYouLover1_4;
        funcDelegate[] array156 = array;
        int num153 = 154;
        if (TalkCondition.fncOyako == null)
        {
            TalkCondition.fncOyako = new funcDelegate(TalkCondition.chkOyako);
        }
        // ID 154 is chkOyako. Family (246) and MeLoverAndFamily (333) are other family checks.
        array156[num153] = TalkCondition.fncOyako;
        funcDelegate[] array157 = array;
        int num154 = 155;
        if (TalkCondition.fncMyHandFlower == null)
        {
            TalkCondition.fncMyHandFlower = new funcDelegate(TalkCondition.chkMyHandFlower);
        }
        // ID 155 is MyHandFlower. NotMyHandFlower is at 386.
        array157[num154] = TalkCondition.fncMyHandFlower;
        funcDelegate[] array158 = array;
        int num155 = 156;
        if (TalkCondition.fncNoTodayDate == null)
        {
            TalkCondition.fncNoTodayDate = new funcDelegate(TalkCondition.chkNoTodayDate);
        }
        // ID 156 is NoTodayDate, the negated name of DateTodayDate at 35.
        array158[num155] = TalkCondition.fncNoTodayDate;
        funcDelegate[] array159 = array;
        int num156 = 157;
        if (TalkCondition.fncYouEquipShoulder == null)
        {
            TalkCondition.fncYouEquipShoulder = new funcDelegate(TalkCondition.chkYouEquipShoulder);
        }
        // ID 157 is YouEquipShoulder. YouNotEquipShoulder is at 534.
        array159[num156] = TalkCondition.fncYouEquipShoulder;
        funcDelegate[] array160 = array;
        int num157 = 158;
        // Same as above: the field is fncerrLoveNextStep and the method is chkErrLoveNextStep.
        if (TalkCondition.fncerrLoveNextStep == null)
        {
            TalkCondition.fncerrLoveNextStep = new funcDelegate(TalkCondition.chkErrLoveNextStep);
        }
        // ID 158 is errLoveNextStep, the third of the NextStep checks.
        array160[num157] = TalkCondition.fncerrLoveNextStep;
        funcDelegate[] array161 = array;
        int num158 = 159;
        // IDs 159 to 163 test home and whether a character is an Imu or a Lada, split by listener
        // and speaker.
        if (TalkCondition.fncListenerHome == null)
        {
            TalkCondition.fncListenerHome = new funcDelegate(TalkCondition.chkListenerHome);
        }
        // ID 159 is ListenerHome. MyHome is at 49.
        array161[num158] = TalkCondition.fncListenerHome;
        funcDelegate[] array162 = array;
        int num159 = 160;
        if (TalkCondition.fncListenerImu == null)
        {
            TalkCondition.fncListenerImu = new funcDelegate(TalkCondition.chkListenerImu);
        }
        // ID 160 is ListenerImu. YouNotImu at 446 carries the negated name.
        array162[num159] = TalkCondition.fncListenerImu;
        funcDelegate[] array163 = array;
        int num160 = 161;
        if (TalkCondition.fncSpeakerImu == null)
        {
            TalkCondition.fncSpeakerImu = new funcDelegate(TalkCondition.chkSpeakerImu);
        }
        // ID 161 is SpeakerImu. MeNotImu is at 447.
        array163[num160] = TalkCondition.fncSpeakerImu;
        funcDelegate[] array164 = array;
        int num161 = 162;
        if (TalkCondition.fncListenerLada == null)
        {
            TalkCondition.fncListenerLada = new funcDelegate(TalkCondition.chkListenerLada);
        }
        // ID 162 is ListenerLada. No Not form of either Lada check is registered in the table.
        array164[num161] = TalkCondition.fncListenerLada;
        funcDelegate[] array165 = array;
        int num162 = 163;
        if (TalkCondition.fncSpeakerLada == null)
        {
            TalkCondition.fncSpeakerLada = new funcDelegate(TalkCondition.chkSpeakerLada);
        }
        // ID 163 is SpeakerLada, the speaker side of 162.
        array165[num162] = TalkCondition.fncSpeakerLada;
        funcDelegate[] array166 = array;
        int num163 = 164;
        if (TalkCondition.fncHandStarDayMask == null)
        {
            TalkCondition.fncHandStarDayMask = new funcDelegate(TalkCondition.chkHandStarDayMask);
        }
        // ID 164 is HandStarDayMask. The Star days themselves are 97 to 99.
        array166[num163] = TalkCondition.fncHandStarDayMask;
        funcDelegate[] array167 = array;
        int num164 = 165;
        if (TalkCondition.fncYouEquipFaceMask == null)
        {
            TalkCondition.fncYouEquipFaceMask = new funcDelegate(TalkCondition.chkYouEquipFaceMask);
        }
        // ID 165 is YouEquipFaceMask. YouNotEquipFaceMask is at 336, and the speaker pair is at
        // 427 and 428.
        array167[num164] = TalkCondition.fncYouEquipFaceMask;
        funcDelegate[] array168 = array;
        int num165 = 166;
        if (TalkCondition.fncYouParentMeChild == null)
        {
            TalkCondition.fncYouParentMeChild = new funcDelegate(TalkCondition.chkYouParentMeChild);
        }
        // ID 166 is YouParentMeChild, the reverse of 148.
        array168[num165] = TalkCondition.fncYouParentMeChild;
        funcDelegate[] array169 = array;
        int num166 = 167;
        // IDs 167 to 175 come in threes: the speaker's event, the listener's event, and a "no
        // report" check. The 5day checks look ahead a fixed number of days. The check methods hold
        // the exact window.
        if (TalkCondition.fncSpeakPregnancyAfter == null)
        {
            TalkCondition.fncSpeakPregnancyAfter = new funcDelegate(TalkCondition.chkSpeakPregnancyAfter);
        }
        // ID 167. The triples start at 167, 170 and 173, so each no-report entry is its triple's
        // start + 2; for example, 170 + 2 = 172.
        array169[num166] = TalkCondition.fncSpeakPregnancyAfter;
        funcDelegate[] array170 = array;
        int num167 = 168;
        if (TalkCondition.fncYouPregnancyAfter == null)
        {
            TalkCondition.fncYouPregnancyAfter = new funcDelegate(TalkCondition.chkYouPregnancyAfter);
        }
        // ID 168 is the listener pregnancy check, the start of its triple + 1.
        array170[num167] = TalkCondition.fncYouPregnancyAfter;
        funcDelegate[] array171 = array;
        int num168 = 169;
        if (TalkCondition.fncNoReportPregnancy == null)
        {
            TalkCondition.fncNoReportPregnancy = new funcDelegate(TalkCondition.chkNoReportPregnancy);
        }
        // ID 169 is NoReportPregnancy: 167 + 2.
        array171[num168] = TalkCondition.fncNoReportPregnancy;
        funcDelegate[] array172 = array;
        int num169 = 170;
        if (TalkCondition.fncMyBornLeft5day == null)
        {
            TalkCondition.fncMyBornLeft5day = new funcDelegate(TalkCondition.chkMyBornLeft5day);
        }
        // ID 170 is MyBornLeft5day. The born-today checks are at 378 and 380.
        array172[num169] = TalkCondition.fncMyBornLeft5day;
        funcDelegate[] array173 = array;
        int num170 = 171;
        if (TalkCondition.fncYouBornLeft5day == null)
        {
            TalkCondition.fncYouBornLeft5day = new funcDelegate(TalkCondition.chkYouBornLeft5day);
        }
        // ID 171 is YouBornLeft5day: 170 + 1.
        array173[num170] = TalkCondition.fncYouBornLeft5day;
        funcDelegate[] array174 = array;
        int num171 = 172;
        if (TalkCondition.fncNoReportBorn5day == null)
        {
            TalkCondition.fncNoReportBorn5day = new funcDelegate(TalkCondition.chkNoReportBorn5day);
        }
        // ID 172 is NoReportBorn5day: 170 + 2.
        array174[num171] = TalkCondition.fncNoReportBorn5day;
        funcDelegate[] array175 = array;
        int num172 = 173;
        if (TalkCondition.fncMyKitokuLeft5day == null)
        {
            TalkCondition.fncMyKitokuLeft5day = new funcDelegate(TalkCondition.chkMyKitokuLeft5day);
        }
        // ID 173 is MyKitokuLeft5day. NotKitoku5 at 281 also carries the 5.
        array175[num172] = TalkCondition.fncMyKitokuLeft5day;
        funcDelegate[] array176 = array;
        int num173 = 174;
        if (TalkCondition.fncYouKitokuLeft5day == null)
        {
            TalkCondition.fncYouKitokuLeft5day = new funcDelegate(TalkCondition.chkYouKitokuLeft5day);
        }
        // ID 174 is YouKitokuLeft5day: 173 + 1.
        array176[num173] = TalkCondition.fncYouKitokuLeft5day;
        funcDelegate[] array177 = array;
        int num174 = 175;
        if (TalkCondition.fncNoReportKitoku == null)
        {
            TalkCondition.fncNoReportKitoku = new funcDelegate(TalkCondition.chkNoReportKitoku);
        }
        // ID 175 is NoReportKitoku. Unlike 172, its name has no 5day suffix.
        array177[num174] = TalkCondition.fncNoReportKitoku;
        funcDelegate[] array178 = array;
        int num175 = 176;
        if (TalkCondition.fncYouIzoku == null)
        {
            TalkCondition.fncYouIzoku = new funcDelegate(TalkCondition.chkYouIzoku);
        }
        // ID 176 is YouIzoku.
        array178[num175] = TalkCondition.fncYouIzoku;
        funcDelegate[] array179 = array;
        int num176 = 177;
        if (TalkCondition.fncYouOverGoodFriend == null)
        {
            TalkCondition.fncYouOverGoodFriend = new funcDelegate(TalkCondition.chkYouOverGoodFriend);
        }
        // ID 177 is YouOverGoodFriend, the step above YouOverFriend at 133 by name.
        array179[num176] = TalkCondition.fncYouOverGoodFriend;
        funcDelegate[] array180 = array;
        int num177 = 178;
        if (TalkCondition.fncBeforeInori == null)
        {
            TalkCondition.fncBeforeInori = new funcDelegate(TalkCondition.chkBeforeInori);
        }
        // ID 178 is BeforeInori, paired with AfterInori at 179.
        array180[num177] = TalkCondition.fncBeforeInori;
        funcDelegate[] array181 = array;
        int num178 = 179;
        if (TalkCondition.fncAfterInori == null)
        {
            TalkCondition.fncAfterInori = new funcDelegate(TalkCondition.chkAfterInori);
        }
        // ID 179 is AfterInori.
        array181[num178] = TalkCondition.fncAfterInori;
        funcDelegate[] array182 = array;
        int num179 = 180;
        if (TalkCondition.fncNoOutAccessory == null)
        {
            TalkCondition.fncNoOutAccessory = new funcDelegate(TalkCondition.chkNoOutAccessory);
        }
        // ID 180 is NoOutAccessory. MeOutAccessory at 282 has the opposite wording.
        array182[num179] = TalkCondition.fncNoOutAccessory;
        funcDelegate[] array183 = array;
        int num180 = 181;
        if (TalkCondition.fncMyAdmission == null)
        {
            TalkCondition.fncMyAdmission = new funcDelegate(TalkCondition.chkMyAdmission);
        }
        // ID 181 is MyAdmission. Admission and graduation each come as a My/You pair.
        array183[num180] = TalkCondition.fncMyAdmission;
        funcDelegate[] array184 = array;
        int num181 = 182;
        if (TalkCondition.fncYouAdmission == null)
        {
            TalkCondition.fncYouAdmission = new funcDelegate(TalkCondition.chkYouAdmission);
        }
        // ID 182 is YouAdmission.
        array184[num181] = TalkCondition.fncYouAdmission;
        funcDelegate[] array185 = array;
        int num182 = 183;
        if (TalkCondition.fncMyGraduarion == null)
        {
            TalkCondition.fncMyGraduarion = new funcDelegate(TalkCondition.chkMyGraduarion);
        }
        // ID 183 is chkMyGraduarion, spelled as it stands.
        array185[num182] = TalkCondition.fncMyGraduarion;
        funcDelegate[] array186 = array;
        int num183 = 184;
        if (TalkCondition.fncYouGraduarion == null)
        {
            TalkCondition.fncYouGraduarion = new funcDelegate(TalkCondition.chkYouGraduarion);
        }
        // ID 184 is chkYouGraduarion, the listener side of 183.
        array186[num183] = TalkCondition.fncYouGraduarion;
        funcDelegate[] array187 = array;
        // IDs 185 to 192 cover striker roles, today's fighter, dungeon state and jobs that block
        // marriage.
        int num184 = 185;
        if (TalkCondition.fncStrikerMaster == null)
        {
            TalkCondition.fncStrikerMaster = new funcDelegate(TalkCondition.chkStrikerMaster);
        }
        // ID 185 is StrikerMaster. The speaker and listener split of master and slave is at 247 to
        // 250.
        array187[num184] = TalkCondition.fncStrikerMaster;
        funcDelegate[] array188 = array;
        int num185 = 186;
        if (TalkCondition.fncStrikerChild == null)
        {
            TalkCondition.fncStrikerChild = new funcDelegate(TalkCondition.chkStrikerChild);
        }
        // ID 186 is StrikerChild. The lead-child checks are at 304 and 305.
        array188[num185] = TalkCondition.fncStrikerChild;
        funcDelegate[] array189 = array;
        int num186 = 187;
        if (TalkCondition.fncNotMarStriker == null)
        {
            TalkCondition.fncNotMarStriker = new funcDelegate(TalkCondition.chkNotMarStriker);
        }
        // ID 187 is NotMarStriker.
        array189[num186] = TalkCondition.fncNotMarStriker;
        funcDelegate[] array190 = array;
        int num187 = 188;
        if (TalkCondition.fncTodayFighter == null)
        {
            TalkCondition.fncTodayFighter = new funcDelegate(TalkCondition.chkTodayFighter);
        }
        // ID 188 is TodayFighter.
        array190[num187] = TalkCondition.fncTodayFighter;
        funcDelegate[] array191 = array;
        int num188 = 189;
        if (TalkCondition.fncFixedDungeon == null)
        {
            TalkCondition.fncFixedDungeon = new funcDelegate(TalkCondition.chkFixedDungeon);
        }
        // ID 189 is FixedDungeon.
        array191[num188] = TalkCondition.fncFixedDungeon;
        funcDelegate[] array192 = array;
        int num189 = 190;
        if (TalkCondition.fncListenDungen == null)
        {
            TalkCondition.fncListenDungen = new funcDelegate(TalkCondition.chkListenDungen);
        }
        // ID 190 is chkListenDungen, spelled as it stands.
        array192[num189] = TalkCondition.fncListenDungen;
        funcDelegate[] array193 = array;
        int num190 = 191;
        if (TalkCondition.fncTravelOrChild == null)
        {
            TalkCondition.fncTravelOrChild = new funcDelegate(TalkCondition.chkTravelOrChild);
        }
        // ID 191 is TravelOrChild.
        array193[num190] = TalkCondition.fncTravelOrChild;
        funcDelegate[] array194 = array;
        int num191 = 192;
        if (TalkCondition.fncNotMarriageJob == null)
        {
            TalkCondition.fncNotMarriageJob = new funcDelegate(TalkCondition.chkNotMarriageJob);
        }
        // ID 192 is NotMarriageJob.
        array194[num191] = TalkCondition.fncNotMarriageJob;
        funcDelegate[] array195 = array;
        int num192 = 193;
        // The hunger and happiness checks take their thresholds from their names: 7, 15, 14 and
        // 100. The compare rules live in the check methods. Note that ID 195 is the 15 check and
        // ID 196 is the 14 check, so the IDs do not run in numeric order.
        if (TalkCondition.fncYouHungry7 == null)
        {
            TalkCondition.fncYouHungry7 = new funcDelegate(TalkCondition.chkYouHungry7);
        }
        // ID 193 is YouHungry7. Other hunger checks are at 352 (YouHungry2Upper) and 569
        // (MyHungry2up).
        array195[num192] = TalkCondition.fncYouHungry7;
        funcDelegate[] array196 = array;
        int num193 = 194;
        if (TalkCondition.fncMyHungry7 == null)
        {
            TalkCondition.fncMyHungry7 = new funcDelegate(TalkCondition.chkMyHungry7);
        }
        // ID 194 is MyHungry7, the speaker form of 193.
        array196[num193] = TalkCondition.fncMyHungry7;
        funcDelegate[] array197 = array;
        int num194 = 195;
        if (TalkCondition.fncMyHungry15 == null)
        {
            TalkCondition.fncMyHungry15 = new funcDelegate(TalkCondition.chkMyHungry15);
        }
        // ID 195 is MyHungry15.
        array197[num194] = TalkCondition.fncMyHungry15;
        funcDelegate[] array198 = array;
        int num195 = 196;
        if (TalkCondition.fncMyHungry14 == null)
        {
            TalkCondition.fncMyHungry14 = new funcDelegate(TalkCondition.chkMyHungry14);
        }
        // ID 196 is MyHungry14. The satiety checks at 349 and 350 carry the number 8 instead.
        array198[num195] = TalkCondition.fncMyHungry14;
        funcDelegate[] array199 = array;
        int num196 = 197;
        if (TalkCondition.fncYouHappy100 == null)
        {
            TalkCondition.fncYouHappy100 = new funcDelegate(TalkCondition.chkYouHappy100);
        }
        // ID 197 is YouHappy100. The four happiness checks run You, You, My, My.
        array199[num196] = TalkCondition.fncYouHappy100;
        funcDelegate[] array200 = array;
        int num197 = 198;
        if (TalkCondition.fncYouUnhappy100 == null)
        {
            TalkCondition.fncYouUnhappy100 = new funcDelegate(TalkCondition.chkYouUnhappy100);
        }
        // ID 198 is YouUnhappy100.
        array200[num197] = TalkCondition.fncYouUnhappy100;
        funcDelegate[] array201 = array;
        int num198 = 199;
        if (TalkCondition.fncMyHappy100 == null)
        {
            TalkCondition.fncMyHappy100 = new funcDelegate(TalkCondition.chkMyHappy100);
        }
        // ID 199 is MyHappy100.
        array201[num198] = TalkCondition.fncMyHappy100;
        funcDelegate[] array202 = array;
        int num199 = 200;
        if (TalkCondition.fncMyUnHappy100 == null)
        {
            TalkCondition.fncMyUnHappy100 = new funcDelegate(TalkCondition.chkMyUnHappy100);
        }
        // ID 200 is chkMyUnHappy100, with a capital H, unlike 198.
        array202[num199] = TalkCondition.fncMyUnHappy100;
        funcDelegate[] array203 = array;
        int num200 = 201;
        if (TalkCondition.fncYouSlaveTemple == null)
        {
            TalkCondition.fncYouSlaveTemple = new funcDelegate(TalkCondition.chkYouSlaveTemple);
        }
        // ID 201 is YouSlaveTemple.
        array203[num200] = TalkCondition.fncYouSlaveTemple;
        funcDelegate[] array204 = array;
        int num201 = 202;
        if (TalkCondition.fncMySlaveTemple == null)
        {
            TalkCondition.fncMySlaveTemple = new funcDelegate(TalkCondition.chkMySlaveTemple);
        }
        // ID 202 is MySlaveTemple.
        array204[num201] = TalkCondition.fncMySlaveTemple;
        funcDelegate[] array205 = array;
        int num202 = 203;
        if (TalkCondition.fncYouFreeTemple == null)
        {
            TalkCondition.fncYouFreeTemple = new funcDelegate(TalkCondition.chkYouFreeTemple);
        }
        // ID 203 is YouFreeTemple. The master-temple pair is at 334 and 335.
        array205[num202] = TalkCondition.fncYouFreeTemple;
        funcDelegate[] array206 = array;
        int num203 = 204;
        if (TalkCondition.fncMyAtriumGarden == null)
        {
            TalkCondition.fncMyAtriumGarden = new funcDelegate(TalkCondition.chkMyAtriumGarden);
        }
        // ID 204 is MyAtriumGarden. MeNotInAtriumGarden is at 289.
        array206[num203] = TalkCondition.fncMyAtriumGarden;
        funcDelegate[] array207 = array;
        int num204 = 205;
        if (TalkCondition.fncYouLover1_3 == null)
        {
            TalkCondition.fncYouLover1_3 = new funcDelegate(TalkCondition.chkYouLover1_3);
        }
        // ID 205 is YouLover1_3.
        array207[num204] = TalkCondition.fncYouLover1_3;
        funcDelegate[] array208 = array;
        int num205 = 206;
        if (TalkCondition.fncYouHaveFishMaster == null)
        {
            TalkCondition.fncYouHaveFishMaster = new funcDelegate(TalkCondition.chkYouHaveFishMaster);
        }
        // ID 206 is YouHaveFishMaster.
        array208[num205] = TalkCondition.fncYouHaveFishMaster;
        funcDelegate[] array209 = array;
        int num206 = 207;
        if (TalkCondition.fncSpkHandRenameItem == null)
        {
            TalkCondition.fncSpkHandRenameItem = new funcDelegate(TalkCondition.chkSpkHandRenameItem);
        }
        // ID 207 is SpkHandRenameItem. Rename checks also sit at 419 and 452.
        array209[num206] = TalkCondition.fncSpkHandRenameItem;
        funcDelegate[] array210 = array;
        int num207 = 208;
        if (TalkCondition.fncLsnHaveRenameItem == null)
        {
            TalkCondition.fncLsnHaveRenameItem = new funcDelegate(TalkCondition.chkLsnHaveRenameItem);
        }
        // ID 208 is LsnHaveRenameItem, the listener side of 207.
        array210[num207] = TalkCondition.fncLsnHaveRenameItem;
        funcDelegate[] array211 = array;
        int num208 = 209;
        if (TalkCondition.fncSpkPeople == null)
        {
            TalkCondition.fncSpkPeople = new funcDelegate(TalkCondition.chkSpkPeople);
        }
        // ID 209 is SpkPeople. The listener form, YouPeople, is at 232.
        array211[num208] = TalkCondition.fncSpkPeople;
        funcDelegate[] array212 = array;
        int num209 = 210;
        // IDs 210 to 217 deal with travel gifts: having gifts 1 to 3, selling in three variants,
        // buying, and the free traveler.
        if (TalkCondition.fncSpkHaveTravelGift1 == null)
        {
            TalkCondition.fncSpkHaveTravelGift1 = new funcDelegate(TalkCondition.chkSpkHaveTravelGift1);
        }
        // ID 210 is the first travel gift. Gift n sits at 209 + n, so gift 3 is at 212.
        array212[num209] = TalkCondition.fncSpkHaveTravelGift1;
        funcDelegate[] array213 = array;
        int num210 = 211;
        if (TalkCondition.fncSpkHaveTravelGift2 == null)
        {
            TalkCondition.fncSpkHaveTravelGift2 = new funcDelegate(TalkCondition.chkSpkHaveTravelGift2);
        }
        // ID 211 is gift 2: 209 + 2.
        array213[num210] = TalkCondition.fncSpkHaveTravelGift2;
        funcDelegate[] array214 = array;
        int num211 = 212;
        if (TalkCondition.fncSpkHaveTravelGift3 == null)
        {
            TalkCondition.fncSpkHaveTravelGift3 = new funcDelegate(TalkCondition.chkSpkHaveTravelGift3);
        }
        // ID 212 is gift 3: 209 + 3.
        array214[num211] = TalkCondition.fncSpkHaveTravelGift3;
        funcDelegate[] array215 = array;
        int num212 = 213;
        if (TalkCondition.fncSpkSaleTravelGiftH == null)
        {
            TalkCondition.fncSpkSaleTravelGiftH = new funcDelegate(TalkCondition.chkSpkSaleTravelGiftH);
        }
        // ID 213 is SaleTravelGiftH. The three sale variants H, R and L run from 213 to 215.
        array215[num212] = TalkCondition.fncSpkSaleTravelGiftH;
        funcDelegate[] array216 = array;
        int num213 = 214;
        if (TalkCondition.fncSpkSaleTravelGiftR == null)
        {
            TalkCondition.fncSpkSaleTravelGiftR = new funcDelegate(TalkCondition.chkSpkSaleTravelGiftR);
        }
        // ID 214 is the R sale variant.
        array216[num213] = TalkCondition.fncSpkSaleTravelGiftR;
        funcDelegate[] array217 = array;
        int num214 = 215;
        if (TalkCondition.fncSpkSaleTravelGiftL == null)
        {
            TalkCondition.fncSpkSaleTravelGiftL = new funcDelegate(TalkCondition.chkSpkSaleTravelGiftL);
        }
        // ID 215 is the L sale variant.
        array217[num214] = TalkCondition.fncSpkSaleTravelGiftL;
        funcDelegate[] array218 = array;
        int num215 = 216;
        if (TalkCondition.fncSpkBuyTravelGift == null)
        {
            TalkCondition.fncSpkBuyTravelGift = new funcDelegate(TalkCondition.chkSpkBuyTravelGift);
        }
        // ID 216 is SpkBuyTravelGift.
        array218[num215] = TalkCondition.fncSpkBuyTravelGift;
        funcDelegate[] array219 = array;
        int num216 = 217;
        if (TalkCondition.fncFreeTraveler == null)
        {
            TalkCondition.fncFreeTraveler = new funcDelegate(TalkCondition.chkFreeTraveler);
        }
        // ID 217 is FreeTraveler. FreeTravelerNPC is at 424.
        array219[num216] = TalkCondition.fncFreeTraveler;
        funcDelegate[] array220 = array;
        int num217 = 218;
        if (TalkCondition.fncAfternoonDateTime == null)
        {
            TalkCondition.fncAfternoonDateTime = new funcDelegate(TalkCondition.chkAfternoonDateTime);
        }
        // ID 218 is AfternoonDateTime.
        array220[num217] = TalkCondition.fncAfternoonDateTime;
        funcDelegate[] array221 = array;
        int num218 = 219;
        if (TalkCondition.fncDateTimeNG == null)
        {
            TalkCondition.fncDateTimeNG = new funcDelegate(TalkCondition.chkDateTimeNG);
        }
        // ID 219 is DateTimeNG.
        array221[num218] = TalkCondition.fncDateTimeNG;
        funcDelegate[] array222 = array;
        int num219 = 220;
        if (TalkCondition.fncFreeDateTimeOK == null)
        {
            TalkCondition.fncFreeDateTimeOK = new funcDelegate(TalkCondition.chkFreeDateTimeOK);
        }
        // ID 220 is FreeDateTimeOK.
        array222[num219] = TalkCondition.fncFreeDateTimeOK;
        funcDelegate[] array223 = array;
        int num220 = 221;
        if (TalkCondition.fncNotBattleToday == null)
        {
            TalkCondition.fncNotBattleToday = new funcDelegate(TalkCondition.chkNotBattleToday);
        }
        // ID 221 is NotBattleToday. The speaker and listener forms are at 394 to 396.
        array223[num220] = TalkCondition.fncNotBattleToday;
        funcDelegate[] array224 = array;
        int num221 = 222;
        if (TalkCondition.fncWarrior2 == null)
        {
            TalkCondition.fncWarrior2 = new funcDelegate(TalkCondition.chkWarrior2);
        }
        // ID 222 is Warrior2.
        array224[num221] = TalkCondition.fncWarrior2;
        funcDelegate[] array225 = array;
        int num222 = 223;
        if (TalkCondition.fncWarrirNotWarrior2 == null)
        {
            TalkCondition.fncWarrirNotWarrior2 = new funcDelegate(TalkCondition.chkWarrirNotWarrior2);
        }
        // ID 223 is chkWarrirNotWarrior2, spelled as it stands.
        array225[num222] = TalkCondition.fncWarrirNotWarrior2;
        funcDelegate[] array226 = array;
        int num223 = 224;
        // IDs 224 to 227 are gold thresholds at 500 and 300. Each "Over" check is followed by its
        // "Low" partner. The "Golc" spelling is part of the member names and must stay as it is.
        if (TalkCondition.fncGoldOver500 == null)
        {
            TalkCondition.fncGoldOver500 = new funcDelegate(TalkCondition.chkGoldOver500);
        }
        // ID 224 is GoldOver500, the first gold check.
        array226[num223] = TalkCondition.fncGoldOver500;
        funcDelegate[] array227 = array;
        int num224 = 225;
        if (TalkCondition.fncGoldLow500 == null)
        {
            TalkCondition.fncGoldLow500 = new funcDelegate(TalkCondition.chkGoldLow500);
        }
        // ID 225 is GoldLow500.
        array227[num224] = TalkCondition.fncGoldLow500;
        funcDelegate[] array228 = array;
        int num225 = 226;
        if (TalkCondition.fncGoldOver300 == null)
        {
            TalkCondition.fncGoldOver300 = new funcDelegate(TalkCondition.chkGoldOver300);
        }
        // ID 226 is GoldOver300.
        array228[num225] = TalkCondition.fncGoldOver300;
        funcDelegate[] array229 = array;
        int num226 = 227;
        if (TalkCondition.fncGolcLow300 == null)
        {
            TalkCondition.fncGolcLow300 = new funcDelegate(TalkCondition.chkGolcLow300);
        }
        // ID 227 is chkGolcLow300.
        array229[num226] = TalkCondition.fncGolcLow300;
        funcDelegate[] array230 = array;
        int num227 = 228;
        if (TalkCondition.fncArrivedArena1 == null)
        {
            TalkCondition.fncArrivedArena1 = new funcDelegate(TalkCondition.chkArrivedArena1);
        }
        // ID 228 is ArrivedArena1. The "not in" forms are at 291 and 292.
        array230[num227] = TalkCondition.fncArrivedArena1;
        funcDelegate[] array231 = array;
        int num228 = 229;
        if (TalkCondition.fncArrivedArena3 == null)
        {
            TalkCondition.fncArrivedArena3 = new funcDelegate(TalkCondition.chkArrivedArena3);
        }
        // ID 229 is ArrivedArena3. NowArenaArena at 563 is another arena check.
        array231[num228] = TalkCondition.fncArrivedArena3;
        funcDelegate[] array232 = array;
        int num229 = 230;
        // Two sets of introduce checks exist: IDs 230 to 231 (1st, 2nd) and IDs 254 to 256 (1, 2,
        // 3). They are separate entries and separate IDs.
        if (TalkCondition.fncIntroduce1st == null)
        {
            TalkCondition.fncIntroduce1st = new funcDelegate(TalkCondition.chkIntroduce1st);
        }
        // ID 230 is Introduce1st.
        array232[num229] = TalkCondition.fncIntroduce1st;
        funcDelegate[] array233 = array;
        int num230 = 231;
        if (TalkCondition.fncIntroduce2nd == null)
        {
            TalkCondition.fncIntroduce2nd = new funcDelegate(TalkCondition.chkIntroduce2nd);
        }
        // ID 231 is Introduce2nd.
        array233[num230] = TalkCondition.fncIntroduce2nd;
        funcDelegate[] array234 = array;
        int num231 = 232;
        if (TalkCondition.fncYouPeople == null)
        {
            TalkCondition.fncYouPeople = new funcDelegate(TalkCondition.chkYouPeople);
        }
        // ID 232 is YouPeople, the listener form of 209.
        array234[num231] = TalkCondition.fncYouPeople;
        funcDelegate[] array235 = array;
        int num232 = 233;
        if (TalkCondition.fncYouHuman == null)
        {
            TalkCondition.fncYouHuman = new funcDelegate(TalkCondition.chkYouHuman);
        }
        // ID 233 is YouHuman.
        array235[num232] = TalkCondition.fncYouHuman;
        funcDelegate[] array236 = array;
        int num233 = 234;
        if (TalkCondition.fncYouNotBaby == null)
        {
            TalkCondition.fncYouNotBaby = new funcDelegate(TalkCondition.chkYouNotBaby);
        }
        // ID 234 is YouNotBaby, the negated name of 96.
        array236[num233] = TalkCondition.fncYouNotBaby;
        funcDelegate[] array237 = array;
        int num234 = 235;
        if (TalkCondition.fncTimeMorningA == null)
        {
            TalkCondition.fncTimeMorningA = new funcDelegate(TalkCondition.chkTimeMorningA);
        }
        // ID 235 is TimeMorningA. Other morning checks sit at 314, 332 and 364.
        array237[num234] = TalkCondition.fncTimeMorningA;
        funcDelegate[] array238 = array;
        int num235 = 236;
        if (TalkCondition.fncYouNotNearBlood3 == null)
        {
            TalkCondition.fncYouNotNearBlood3 = new funcDelegate(TalkCondition.chkYouNotNearBlood3);
        }
        // ID 236 is YouNotNearBlood3.
        array238[num235] = TalkCondition.fncYouNotNearBlood3;
        funcDelegate[] array239 = array;
        int num236 = 237;
        if (TalkCondition.fncYouBestFriendFam == null)
        {
            TalkCondition.fncYouBestFriendFam = new funcDelegate(TalkCondition.chkYouBestFriendFam);
        }
        // ID 237 is YouBestFriendFam. The three Fam checks run from the highest tier down, 237 to
        // 239.
        array239[num236] = TalkCondition.fncYouBestFriendFam;
        funcDelegate[] array240 = array;
        int num237 = 238;
        if (TalkCondition.fncYouGoodFriendFam == null)
        {
            TalkCondition.fncYouGoodFriendFam = new funcDelegate(TalkCondition.chkYouGoodFriendFam);
        }
        // ID 238 is YouGoodFriendFam.
        array240[num237] = TalkCondition.fncYouGoodFriendFam;
        funcDelegate[] array241 = array;
        int num238 = 239;
        if (TalkCondition.fncYouFriendFam == null)
        {
            TalkCondition.fncYouFriendFam = new funcDelegate(TalkCondition.chkYouFriendFam);
        }
        // ID 239 is YouFriendFam.
        array241[num238] = TalkCondition.fncYouFriendFam;
        funcDelegate[] array242 = array;
        int num239 = 240;
        if (TalkCondition.fncYouDungeonMate == null)
        {
            TalkCondition.fncYouDungeonMate = new funcDelegate(TalkCondition.chkYouDungeonMate);
        }
        // ID 240 is YouDungeonMate.
        array242[num239] = TalkCondition.fncYouDungeonMate;
        funcDelegate[] array243 = array;
        int num240 = 241;
        if (TalkCondition.fncOkEquipYouHandMe == null)
        {
            TalkCondition.fncOkEquipYouHandMe = new funcDelegate(TalkCondition.chkOkEquipYouHandMe);
        }
        // ID 241 is OkEquipYouHandMe.
        array243[num240] = TalkCondition.fncOkEquipYouHandMe;
        funcDelegate[] array244 = array;
        int num241 = 242;
        if (TalkCondition.fncSpeakOverOldman == null)
        {
            TalkCondition.fncSpeakOverOldman = new funcDelegate(TalkCondition.chkSpeakOverOldman);
        }
        // ID 242 is SpeakOverOldman. MeNotOldman at 429 is the speaker check with the negated
        // wording.
        array244[num241] = TalkCondition.fncSpeakOverOldman;
        funcDelegate[] array245 = array;
        int num242 = 243;
        if (TalkCondition.fncListenOverOldman == null)
        {
            TalkCondition.fncListenOverOldman = new funcDelegate(TalkCondition.chkListenOverOldman);
        }
        // ID 243 is ListenOverOldman. YouNotOldman is at 430.
        array245[num242] = TalkCondition.fncListenOverOldman;
        funcDelegate[] array246 = array;
        int num243 = 244;
        if (TalkCondition.fncSpeakAdult == null)
        {
            TalkCondition.fncSpeakAdult = new funcDelegate(TalkCondition.chkSpeakAdult);
        }
        // ID 244 is SpeakAdult.
        array246[num243] = TalkCondition.fncSpeakAdult;
        funcDelegate[] array247 = array;
        int num244 = 245;
        if (TalkCondition.fncListenAdult == null)
        {
            TalkCondition.fncListenAdult = new funcDelegate(TalkCondition.chkListenAdult);
        }
        // ID 245 is ListenAdult.
        array247[num244] = TalkCondition.fncListenAdult;
        funcDelegate[] array248 = array;
        int num245 = 246;
        if (TalkCondition.fncFamily == null)
        {
            TalkCondition.fncFamily = new funcDelegate(TalkCondition.chkFamily);
        }
        // ID 246 is Family.
        array248[num245] = TalkCondition.fncFamily;
        funcDelegate[] array249 = array;
        int num246 = 247;
        if (TalkCondition.fncSpeakStrikerMaster == null)
        {
            TalkCondition.fncSpeakStrikerMaster = new funcDelegate(TalkCondition.chkSpeakStrikerMaster);
        }
        // ID 247 is SpeakStrikerMaster. Speak and Listen alternate through 250, with the master
        // pair first.
        array249[num246] = TalkCondition.fncSpeakStrikerMaster;
        funcDelegate[] array250 = array;
        int num247 = 248;
        if (TalkCondition.fncListenStrikerMaster == null)
        {
            TalkCondition.fncListenStrikerMaster = new funcDelegate(TalkCondition.chkListenStrikerMaster);
        }
        // ID 248 is ListenStrikerMaster.
        array250[num247] = TalkCondition.fncListenStrikerMaster;
        funcDelegate[] array251 = array;
        int num248 = 249;
        if (TalkCondition.fncSpeakStrikerSlave == null)
        {
            TalkCondition.fncSpeakStrikerSlave = new funcDelegate(TalkCondition.chkSpeakStrikerSlave);
        }
        // ID 249 is SpeakStrikerSlave.
        array251[num248] = TalkCondition.fncSpeakStrikerSlave;
        funcDelegate[] array252 = array;
        int num249 = 250;
        if (TalkCondition.fncListenStrikerSlave == null)
        {
            TalkCondition.fncListenStrikerSlave = new funcDelegate(TalkCondition.chkListenStrikerSlave);
        }
        // ID 250 is ListenStrikerSlave.
        array252[num249] = TalkCondition.fncListenStrikerSlave;
        funcDelegate[] array253 = array;
        int num250 = 251;
        if (TalkCondition.fncListenDiligencePos == null)
        {
            TalkCondition.fncListenDiligencePos = new funcDelegate(TalkCondition.chkListenDiligencePos);
        }
        // ID 251 is ListenDiligencePos, paired with the Neg form at 252.
        array253[num250] = TalkCondition.fncListenDiligencePos;
        funcDelegate[] array254 = array;
        int num251 = 252;
        if (TalkCondition.fncListenDiligenceNeg == null)
        {
            TalkCondition.fncListenDiligenceNeg = new funcDelegate(TalkCondition.chkListenDiligenceNeg);
        }
        // ID 252 is ListenDiligenceNeg.
        array254[num251] = TalkCondition.fncListenDiligenceNeg;
        funcDelegate[] array255 = array;
        int num252 = 253;
        if (TalkCondition.fncSpkEmptyDungeon == null)
        {
            TalkCondition.fncSpkEmptyDungeon = new funcDelegate(TalkCondition.chkSpkEmptyDungeon);
        }
        // ID 253 is SpkEmptyDungeon.
        array255[num252] = TalkCondition.fncSpkEmptyDungeon;
        funcDelegate[] array256 = array;
        int num253 = 254;
        if (TalkCondition.fncIntroduce1 == null)
        {
            TalkCondition.fncIntroduce1 = new funcDelegate(TalkCondition.chkIntroduce1);
        }
        // ID 254 is Introduce1.
        array256[num253] = TalkCondition.fncIntroduce1;
        funcDelegate[] array257 = array;
        int num254 = 255;
        if (TalkCondition.fncIntroduce2 == null)
        {
            TalkCondition.fncIntroduce2 = new funcDelegate(TalkCondition.chkIntroduce2);
        }
        // ID 255 is Introduce2.
        array257[num254] = TalkCondition.fncIntroduce2;
        funcDelegate[] array258 = array;
        int num255 = 256;
        if (TalkCondition.fncIntroduce3 == null)
        {
            TalkCondition.fncIntroduce3 = new funcDelegate(TalkCondition.chkIntroduce3);
        }
        // ID 256 is Introduce3.
        array258[num255] = TalkCondition.fncIntroduce3;
        funcDelegate[] array259 = array;
        int num256 = 257;
        // IDs 257 to 262 and 266 to 267 come as PairOption and NotPairOption pairs. Each "Not"
        // entry directly follows its positive partner.
        if (TalkCondition.fncPairOption12 == null)
        {
            TalkCondition.fncPairOption12 = new funcDelegate(TalkCondition.chkPairOption12);
        }
        // ID 257 is PairOption12. Each Not form is its positive + 1; for example, 257 + 1 = 258.
        array259[num256] = TalkCondition.fncPairOption12;
        funcDelegate[] array260 = array;
        int num257 = 258;
        if (TalkCondition.fncNotPairOption12 == null)
        {
            TalkCondition.fncNotPairOption12 = new funcDelegate(TalkCondition.chkNotPairOption12);
        }
        // ID 258 is NotPairOption12.
        array260[num257] = TalkCondition.fncNotPairOption12;
        funcDelegate[] array261 = array;
        int num258 = 259;
        if (TalkCondition.fncPairOption13 == null)
        {
            TalkCondition.fncPairOption13 = new funcDelegate(TalkCondition.chkPairOption13);
        }
        // ID 259 is PairOption13.
        array261[num258] = TalkCondition.fncPairOption13;
        funcDelegate[] array262 = array;
        int num259 = 260;
        if (TalkCondition.fncNotPairOption13 == null)
        {
            TalkCondition.fncNotPairOption13 = new funcDelegate(TalkCondition.chkNotPairOption13);
        }
        // ID 260 is NotPairOption13: 259 + 1.
        array262[num259] = TalkCondition.fncNotPairOption13;
        funcDelegate[] array263 = array;
        int num260 = 261;
        if (TalkCondition.fncPairOption15 == null)
        {
            TalkCondition.fncPairOption15 = new funcDelegate(TalkCondition.chkPairOption15);
        }
        // ID 261 is PairOption15.
        array263[num260] = TalkCondition.fncPairOption15;
        funcDelegate[] array264 = array;
        int num261 = 262;
        if (TalkCondition.fncNotPairOption15 == null)
        {
            TalkCondition.fncNotPairOption15 = new funcDelegate(TalkCondition.chkNotPairOption15);
        }
        // ID 262 is NotPairOption15: 261 + 1.
        array264[num261] = TalkCondition.fncNotPairOption15;
        funcDelegate[] array265 = array;
        int num262 = 263;
        if (TalkCondition.fncPlaceBar == null)
        {
            TalkCondition.fncPlaceBar = new funcDelegate(TalkCondition.chkPlaceBar);
        }
        // ID 263 is PlaceBar.
        array265[num262] = TalkCondition.fncPlaceBar;
        funcDelegate[] array266 = array;
        int num263 = 264;
        if (TalkCondition.fncPlaceLuckTower == null)
        {
            TalkCondition.fncPlaceLuckTower = new funcDelegate(TalkCondition.chkPlaceLuckTower);
        }
        // ID 264 is PlaceLuckTower. MeNotInHappyTower at 288 and the LuckTower arrival at 515 use
        // other names.
        array266[num263] = TalkCondition.fncPlaceLuckTower;
        funcDelegate[] array267 = array;
        int num264 = 265;
        if (TalkCondition.fncNotYouHome == null)
        {
            TalkCondition.fncNotYouHome = new funcDelegate(TalkCondition.chkNotYouHome);
        }
        // ID 265 is NotYouHome.
        array267[num264] = TalkCondition.fncNotYouHome;
        funcDelegate[] array268 = array;
        int num265 = 266;
        if (TalkCondition.fncPairOption05 == null)
        {
            TalkCondition.fncPairOption05 = new funcDelegate(TalkCondition.chkPairOption05);
        }
        // ID 266 is PairOption05. It comes after the 12, 13 and 15 options rather than before
        // them, and 266 + 1 = 267 is its Not form.
        array268[num265] = TalkCondition.fncPairOption05;
        funcDelegate[] array269 = array;
        int num266 = 267;
        if (TalkCondition.fncNotPairOption05 == null)
        {
            TalkCondition.fncNotPairOption05 = new funcDelegate(TalkCondition.chkNotPairOption05);
        }
        // ID 267 is NotPairOption05.
        array269[num266] = TalkCondition.fncNotPairOption05;
        funcDelegate[] array270 = array;
        int num267 = 268;
        if (TalkCondition.fncMyFight == null)
        {
            TalkCondition.fncMyFight = new funcDelegate(TalkCondition.chkMyFight);
        }
        // ID 268 is MyFight.
        array270[num267] = TalkCondition.fncMyFight;
        funcDelegate[] array271 = array;
        int num268 = 269;
        if (TalkCondition.fncYouFight == null)
        {
            TalkCondition.fncYouFight = new funcDelegate(TalkCondition.chkYouFight);
        }
        // ID 269 is YouFight.
        array271[num268] = TalkCondition.fncYouFight;
        funcDelegate[] array272 = array;
        int num269 = 270;
        if (TalkCondition.fncGoHomeTogether == null)
        {
            TalkCondition.fncGoHomeTogether = new funcDelegate(TalkCondition.chkGoHomeTogether);
        }
        // ID 270 is GoHomeTogether.
        array272[num269] = TalkCondition.fncGoHomeTogether;
        funcDelegate[] array273 = array;
        int num270 = 271;
        if (TalkCondition.fncNotYouPurposeNow == null)
        {
            TalkCondition.fncNotYouPurposeNow = new funcDelegate(TalkCondition.chkNotYouPurposeNow);
        }
        // ID 271 is NotYouPurposeNow. YouPurposeNow comes later, at 385.
        array273[num270] = TalkCondition.fncNotYouPurposeNow;
        funcDelegate[] array274 = array;
        int num271 = 272;
        if (TalkCondition.fncOkMeByeByeLover == null)
        {
            TalkCondition.fncOkMeByeByeLover = new funcDelegate(TalkCondition.chkOkMeByeByeLover);
        }
        // ID 272 is OkMeByeByeLover. The ByeBye items are checked at 397 and 398.
        array274[num271] = TalkCondition.fncOkMeByeByeLover;
        funcDelegate[] array275 = array;
        int num272 = 273;
        if (TalkCondition.fncNotElite == null)
        {
            TalkCondition.fncNotElite = new funcDelegate(TalkCondition.chkNotElite);
        }
        // ID 273 is NotElite.
        array275[num272] = TalkCondition.fncNotElite;
        funcDelegate[] array276 = array;
        int num273 = 274;
        if (TalkCondition.fncYouHaveLover == null)
        {
            TalkCondition.fncYouHaveLover = new funcDelegate(TalkCondition.chkYouHaveLover);
        }
        // ID 274 is YouHaveLover, with YouNotHaveLover at 275.
        array276[num273] = TalkCondition.fncYouHaveLover;
        funcDelegate[] array277 = array;
        int num274 = 275;
        if (TalkCondition.fncYouNotHaveLover == null)
        {
            TalkCondition.fncYouNotHaveLover = new funcDelegate(TalkCondition.chkYouNotHaveLover);
        }
        // ID 275 is YouNotHaveLover.
        array277[num274] = TalkCondition.fncYouNotHaveLover;
        funcDelegate[] array278 = array;
        int num275 = 276;
        if (TalkCondition.fncMeEndLove == null)
        {
            TalkCondition.fncMeEndLove = new funcDelegate(TalkCondition.chkMeEndLove);
        }
        // ID 276 is MeEndLove, with MeNotEndLove at 277.
        array278[num275] = TalkCondition.fncMeEndLove;
        funcDelegate[] array279 = array;
        int num276 = 277;
        if (TalkCondition.fncMeNotEndLove == null)
        {
            TalkCondition.fncMeNotEndLove = new funcDelegate(TalkCondition.chkMeNotEndLove);
        }
        // ID 277 is MeNotEndLove.
        array279[num276] = TalkCondition.fncMeNotEndLove;
        funcDelegate[] array280 = array;
        int num277 = 278;
        if (TalkCondition.fncAllNPC == null)
        {
            TalkCondition.fncAllNPC = new funcDelegate(TalkCondition.chkAllNPC);
        }
        // ID 278 is AllNPC.
        array280[num277] = TalkCondition.fncAllNPC;
        funcDelegate[] array281 = array;
        int num278 = 279;
        if (TalkCondition.fncEmptyPeople == null)
        {
            TalkCondition.fncEmptyPeople = new funcDelegate(TalkCondition.chkEmptyPeople);
        }
        // ID 279 is EmptyPeople.
        array281[num278] = TalkCondition.fncEmptyPeople;
        funcDelegate[] array282 = array;
        int num279 = 280;
        if (TalkCondition.fncEnableAutoMove == null)
        {
            TalkCondition.fncEnableAutoMove = new funcDelegate(TalkCondition.chkEnableAutoMove);
        }
        // ID 280 is EnableAutoMove.
        array282[num279] = TalkCondition.fncEnableAutoMove;
        funcDelegate[] array283 = array;
        int num280 = 281;
        if (TalkCondition.fncNotKitoku5 == null)
        {
            TalkCondition.fncNotKitoku5 = new funcDelegate(TalkCondition.chkNotKitoku5);
        }
        // ID 281 is NotKitoku5.
        array283[num280] = TalkCondition.fncNotKitoku5;
        funcDelegate[] array284 = array;
        int num281 = 282;
        if (TalkCondition.fncMeOutAccessory == null)
        {
            TalkCondition.fncMeOutAccessory = new funcDelegate(TalkCondition.chkMeOutAccessory);
        }
        // ID 282 is MeOutAccessory.
        array284[num281] = TalkCondition.fncMeOutAccessory;
        funcDelegate[] array285 = array;
        int num282 = 283;
        if (TalkCondition.fncMeFatigueOver50 == null)
        {
            TalkCondition.fncMeFatigueOver50 = new funcDelegate(TalkCondition.chkMeFatigueOver50);
        }
        // ID 283 is MeFatigueOver50, paired with MeFatigueLow at 284.
        array285[num282] = TalkCondition.fncMeFatigueOver50;
        funcDelegate[] array286 = array;
        int num283 = 284;
        if (TalkCondition.fncMeFatigueLow == null)
        {
            TalkCondition.fncMeFatigueLow = new funcDelegate(TalkCondition.chkMeFatigueLow);
        }
        // ID 284 is MeFatigueLow.
        array286[num283] = TalkCondition.fncMeFatigueLow;
        funcDelegate[] array287 = array;
        int num284 = 285;
        if (TalkCondition.fncPairAdultPeople == null)
        {
            TalkCondition.fncPairAdultPeople = new funcDelegate(TalkCondition.chkPairAdultPeople);
        }
        // ID 285 is PairAdultPeople.
        array287[num284] = TalkCondition.fncPairAdultPeople;
        funcDelegate[] array288 = array;
        int num285 = 286;
        if (TalkCondition.fncYouNotTraveler == null)
        {
            TalkCondition.fncYouNotTraveler = new funcDelegate(TalkCondition.chkYouNotTraveler);
        }
        // ID 286 is YouNotTraveler, the negated name of 70.
        array288[num285] = TalkCondition.fncYouNotTraveler;
        funcDelegate[] array289 = array;
        int num286 = 287;
        // IDs 287 to 296 are "speaker is not in" place checks, one per location.
        if (TalkCondition.fncMeNotInBar == null)
        {
            TalkCondition.fncMeNotInBar = new funcDelegate(TalkCondition.chkMeNotInBar);
        }
        // ID 287 is MeNotInBar.
        array289[num286] = TalkCondition.fncMeNotInBar;
        funcDelegate[] array290 = array;
        int num287 = 288;
        if (TalkCondition.fncMeNotInHappyTower == null)
        {
            TalkCondition.fncMeNotInHappyTower = new funcDelegate(TalkCondition.chkMeNotInHappyTower);
        }
        // ID 288 is MeNotInHappyTower.
        array290[num287] = TalkCondition.fncMeNotInHappyTower;
        funcDelegate[] array291 = array;
        int num288 = 289;
        if (TalkCondition.fncMeNotInAtriumGarden == null)
        {
            TalkCondition.fncMeNotInAtriumGarden = new funcDelegate(TalkCondition.chkMeNotInAtriumGarden);
        }
        // ID 289 is MeNotInAtriumGarden, with the negated wording of 204.
        array291[num288] = TalkCondition.fncMeNotInAtriumGarden;
        funcDelegate[] array292 = array;
        int num289 = 290;
        if (TalkCondition.fncMeNotInTemple == null)
        {
            TalkCondition.fncMeNotInTemple = new funcDelegate(TalkCondition.chkMeNotInTemple);
        }
        // ID 290 is MeNotInTemple.
        array292[num289] = TalkCondition.fncMeNotInTemple;
        funcDelegate[] array293 = array;
        int num290 = 291;
        if (TalkCondition.fncMeNotInArena1 == null)
        {
            TalkCondition.fncMeNotInArena1 = new funcDelegate(TalkCondition.chkMeNotInArena1);
        }
        // ID 291 is MeNotInArena1. The arrival form is at 228.
        array293[num290] = TalkCondition.fncMeNotInArena1;
        funcDelegate[] array294 = array;
        int num291 = 292;
        if (TalkCondition.fncMeNotInArena3 == null)
        {
            TalkCondition.fncMeNotInArena3 = new funcDelegate(TalkCondition.chkMeNotInArena3);
        }
        // ID 292 is MeNotInArena3. The arrival form is at 229.
        array294[num291] = TalkCondition.fncMeNotInArena3;
        funcDelegate[] array295 = array;
        int num292 = 293;
        if (TalkCondition.fncMeNotInRanch == null)
        {
            TalkCondition.fncMeNotInRanch = new funcDelegate(TalkCondition.chkMeNotInRanch);
        }
        // ID 293 is MeNotInRanch. The ranch also appears at 508 and 511.
        array295[num292] = TalkCondition.fncMeNotInRanch;
        funcDelegate[] array296 = array;
        int num293 = 294;
        if (TalkCondition.fncMeNotInWaterFall == null)
        {
            TalkCondition.fncMeNotInWaterFall = new funcDelegate(TalkCondition.chkMeNotInWaterFall);
        }
        // ID 294 is chkMeNotInWaterFall, with a capital F, while 506 and 512 spell it Waterfall.
        array296[num293] = TalkCondition.fncMeNotInWaterFall;
        funcDelegate[] array297 = array;
        int num294 = 295;
        if (TalkCondition.fncMeNotInNiveRock == null)
        {
            TalkCondition.fncMeNotInNiveRock = new funcDelegate(TalkCondition.chkMeNotInNiveRock);
        }
        // ID 295 is MeNotInNiveRock. The other NiveRock checks are at 509 and 513.
        array297[num294] = TalkCondition.fncMeNotInNiveRock;
        funcDelegate[] array298 = array;
        int num295 = 296;
        if (TalkCondition.fncMeNotInThermae == null)
        {
            TalkCondition.fncMeNotInThermae = new funcDelegate(TalkCondition.chkMeNotInThermae);
        }
        // ID 296 is MeNotInThermae. The spa checks at 510 and 514 use the name PublicSpa.
        array298[num295] = TalkCondition.fncMeNotInThermae;
        funcDelegate[] array299 = array;
        int num296 = 297;
        if (TalkCondition.fncViewTempleGlass == null)
        {
            TalkCondition.fncViewTempleGlass = new funcDelegate(TalkCondition.chkViewTempleGlass);
        }
        // ID 297 is ViewTempleGlass.
        array299[num296] = TalkCondition.fncViewTempleGlass;
        funcDelegate[] array300 = array;
        int num297 = 298;
        if (TalkCondition.fncViewTravelSholder == null)
        {
            TalkCondition.fncViewTravelSholder = new funcDelegate(TalkCondition.chkViewTravelSholder);
        }
        // ID 298 is chkViewTravelSholder, spelled as it stands.
        array300[num297] = TalkCondition.fncViewTravelSholder;
        funcDelegate[] array301 = array;
        int num298 = 299;
        if (TalkCondition.fncNotExploreDungeon == null)
        {
            TalkCondition.fncNotExploreDungeon = new funcDelegate(TalkCondition.chkNotExploreDungeon);
        }
        // ID 299 is NotExploreDungeon.
        array301[num298] = TalkCondition.fncNotExploreDungeon;
        funcDelegate[] array302 = array;
        int num299 = 300;
        // IDs 300 to 313 are rank checks such as royal, king or prince, top gunner, top knight and
        // "first", mostly in Me/You pairs.
        if (TalkCondition.fncMeRoyal == null)
        {
            TalkCondition.fncMeRoyal = new funcDelegate(TalkCondition.chkMeRoyal);
        }
        // ID 300 is MeRoyal. Every rank pair here runs Me then You, so the You side is at its Me
        // ID + 1.
        array302[num299] = TalkCondition.fncMeRoyal;
        funcDelegate[] array303 = array;
        int num300 = 301;
        if (TalkCondition.fncYouRoyal == null)
        {
            TalkCondition.fncYouRoyal = new funcDelegate(TalkCondition.chkYouRoyal);
        }
        // ID 301 is YouRoyal: 300 + 1.
        array303[num300] = TalkCondition.fncYouRoyal;
        funcDelegate[] array304 = array;
        int num301 = 302;
        if (TalkCondition.fncMeKingOrPrince == null)
        {
            TalkCondition.fncMeKingOrPrince = new funcDelegate(TalkCondition.chkMeKingOrPrince);
        }
        // ID 302 is MeKingOrPrince.
        array304[num301] = TalkCondition.fncMeKingOrPrince;
        funcDelegate[] array305 = array;
        int num302 = 303;
        if (TalkCondition.fncYouKingOrPrince == null)
        {
            TalkCondition.fncYouKingOrPrince = new funcDelegate(TalkCondition.chkYouKingOrPrince);
        }
        // ID 303 is YouKingOrPrince: 302 + 1.
        array305[num302] = TalkCondition.fncYouKingOrPrince;
        funcDelegate[] array306 = array;
        int num303 = 304;
        if (TalkCondition.fncMeStrikerLeadChild == null)
        {
            TalkCondition.fncMeStrikerLeadChild = new funcDelegate(TalkCondition.chkMeStrikerLeadChild);
        }
        // ID 304 is MeStrikerLeadChild, one of the IDs named by notTalkCheck304 at 556.
        array306[num303] = TalkCondition.fncMeStrikerLeadChild;
        funcDelegate[] array307 = array;
        int num304 = 305;
        if (TalkCondition.fncYouStrikerLeadChild == null)
        {
            TalkCondition.fncYouStrikerLeadChild = new funcDelegate(TalkCondition.chkYouStrikerLeadChild);
        }
        // ID 305 is YouStrikerLeadChild, named by notTalkCheck305 at 557.
        array307[num304] = TalkCondition.fncYouStrikerLeadChild;
        funcDelegate[] array308 = array;
        int num305 = 306;
        if (TalkCondition.fncMeTopGunner == null)
        {
            TalkCondition.fncMeTopGunner = new funcDelegate(TalkCondition.chkMeTopGunner);
        }
        // ID 306 is MeTopGunner.
        array308[num305] = TalkCondition.fncMeTopGunner;
        funcDelegate[] array309 = array;
        int num306 = 307;
        if (TalkCondition.fncYouTopGunner == null)
        {
            TalkCondition.fncYouTopGunner = new funcDelegate(TalkCondition.chkYouTopGunner);
        }
        // ID 307 is YouTopGunner: 306 + 1.
        array309[num306] = TalkCondition.fncYouTopGunner;
        funcDelegate[] array310 = array;
        int num307 = 308;
        if (TalkCondition.fncMeTopKnight == null)
        {
            TalkCondition.fncMeTopKnight = new funcDelegate(TalkCondition.chkMeTopKnight);
        }
        // ID 308 is MeTopKnight, named by notTalkCheck308 at 558.
        array310[num307] = TalkCondition.fncMeTopKnight;
        funcDelegate[] array311 = array;
        int num308 = 309;
        if (TalkCondition.fncYouTopKnight == null)
        {
            TalkCondition.fncYouTopKnight = new funcDelegate(TalkCondition.chkYouTopKnight);
        }
        // ID 309 is YouTopKnight, named by notTalkCheck309 at 559.
        array311[num308] = TalkCondition.fncYouTopKnight;
        funcDelegate[] array312 = array;
        int num309 = 310;
        if (TalkCondition.fncMeFirst == null)
        {
            TalkCondition.fncMeFirst = new funcDelegate(TalkCondition.chkMeFirst);
        }
        // ID 310 is MeFirst.
        array312[num309] = TalkCondition.fncMeFirst;
        funcDelegate[] array313 = array;
        int num310 = 311;
        if (TalkCondition.fncYouFirst == null)
        {
            TalkCondition.fncYouFirst = new funcDelegate(TalkCondition.chkYouFirst);
        }
        // ID 311 is YouFirst: 310 + 1.
        array313[num310] = TalkCondition.fncYouFirst;
        funcDelegate[] array314 = array;
        int num311 = 312;
        if (TalkCondition.fncMeGunner == null)
        {
            TalkCondition.fncMeGunner = new funcDelegate(TalkCondition.chkMeGunner);
        }
        // ID 312 is MeGunner, the speaker form of YouGunner at 68.
        array314[num311] = TalkCondition.fncMeGunner;
        funcDelegate[] array315 = array;
        int num312 = 313;
        if (TalkCondition.fncMeKnight == null)
        {
            TalkCondition.fncMeKnight = new funcDelegate(TalkCondition.chkMeKnight);
        }
        // ID 313 is MeKnight, the speaker form of YouKnight at 66.
        array315[num312] = TalkCondition.fncMeKnight;
        funcDelegate[] array316 = array;
        int num313 = 314;
        if (TalkCondition.fncMorningAfternoon1 == null)
        {
            TalkCondition.fncMorningAfternoon1 = new funcDelegate(TalkCondition.chkMorningAfternoon1);
        }
        // ID 314 is MorningAfternoon1.
        array316[num313] = TalkCondition.fncMorningAfternoon1;
        funcDelegate[] array317 = array;
        int num314 = 315;
        if (TalkCondition.fncEndEffect52 == null)
        {
            TalkCondition.fncEndEffect52 = new funcDelegate(TalkCondition.chkEndEffect52);
        }
        // ID 315 is EndEffect52. The digits are part of the name.
        array317[num314] = TalkCondition.fncEndEffect52;
        funcDelegate[] array318 = array;
        int num315 = 316;
        if (TalkCondition.fncSpkStriker == null)
        {
            TalkCondition.fncSpkStriker = new funcDelegate(TalkCondition.chkSpkStriker);
        }
        // ID 316 is SpkStriker.
        array318[num315] = TalkCondition.fncSpkStriker;
        funcDelegate[] array319 = array;
        int num316 = 317;
        if (TalkCondition.fncCoupleKiss == null)
        {
            TalkCondition.fncCoupleKiss = new funcDelegate(TalkCondition.chkCoupleKiss);
        }
        // ID 317 is CoupleKiss, with NotCoupleKiss at 318.
        array319[num316] = TalkCondition.fncCoupleKiss;
        funcDelegate[] array320 = array;
        int num317 = 318;
        if (TalkCondition.fncNotCoupleKiss == null)
        {
            TalkCondition.fncNotCoupleKiss = new funcDelegate(TalkCondition.chkNotCoupleKiss);
        }
        // ID 318 is NotCoupleKiss.
        array320[num317] = TalkCondition.fncNotCoupleKiss;
        funcDelegate[] array321 = array;
        int num318 = 319;
        if (TalkCondition.fncYouBadSmell == null)
        {
            TalkCondition.fncYouBadSmell = new funcDelegate(TalkCondition.chkYouBadSmell);
        }
        // ID 319 is YouBadSmell. YouNotBadSmell is at 389, and a deodorant item is checked at 495.
        array321[num318] = TalkCondition.fncYouBadSmell;
        funcDelegate[] array322 = array;
        int num319 = 320;
        if (TalkCondition.fncCoupleLeft2Life == null)
        {
            TalkCondition.fncCoupleLeft2Life = new funcDelegate(TalkCondition.chkCoupleLeft2Life);
        }
        // ID 320 is CoupleLeft2Life.
        array322[num319] = TalkCondition.fncCoupleLeft2Life;
        funcDelegate[] array323 = array;
        int num320 = 321;
        if (TalkCondition.fncMeHandGift == null)
        {
            TalkCondition.fncMeHandGift = new funcDelegate(TalkCondition.chkMeHandGift);
        }
        // ID 321 is MeHandGift.
        array323[num320] = TalkCondition.fncMeHandGift;
        funcDelegate[] array324 = array;
        int num321 = 322;
        if (TalkCondition.fncMeNewPeople == null)
        {
            TalkCondition.fncMeNewPeople = new funcDelegate(TalkCondition.chkMeNewPeople);
        }
        // ID 322 is MeNewPeople.
        array324[num321] = TalkCondition.fncMeNewPeople;
        funcDelegate[] array325 = array;
        int num322 = 323;
        if (TalkCondition.fncDateOpt6 == null)
        {
            TalkCondition.fncDateOpt6 = new funcDelegate(TalkCondition.chkDateOpt6);
        }
        // ID 323 is DateOpt6, paired with NotDateOpt6 at 324.
        array325[num322] = TalkCondition.fncDateOpt6;
        funcDelegate[] array326 = array;
        int num323 = 324;
        if (TalkCondition.fncNotDateOpt6 == null)
        {
            TalkCondition.fncNotDateOpt6 = new funcDelegate(TalkCondition.chkNotDateOpt6);
        }
        // ID 324 is NotDateOpt6.
        array326[num323] = TalkCondition.fncNotDateOpt6;
        funcDelegate[] array327 = array;
        int num324 = 325;
        if (TalkCondition.fncNotDatePromiss == null)
        {
            TalkCondition.fncNotDatePromiss = new funcDelegate(TalkCondition.chkNotDatePromiss);
        }
        // ID 325 is NotDatePromiss.
        array327[num324] = TalkCondition.fncNotDatePromiss;
        funcDelegate[] array328 = array;
        int num325 = 326;
        if (TalkCondition.fncMeChildDate == null)
        {
            TalkCondition.fncMeChildDate = new funcDelegate(TalkCondition.chkMeChildDate);
        }
        // ID 326 is MeChildDate. ID 364 names this slot and the next one in Morning1st326_327.
        array328[num325] = TalkCondition.fncMeChildDate;
        funcDelegate[] array329 = array;
        int num326 = 327;
        if (TalkCondition.fncYouChildDate == null)
        {
            TalkCondition.fncYouChildDate = new funcDelegate(TalkCondition.chkYouChildDate);
        }
        // ID 327 is YouChildDate.
        array329[num326] = TalkCondition.fncYouChildDate;
        funcDelegate[] array330 = array;
        int num327 = 328;
        if (TalkCondition.fncMeStudentMorning == null)
        {
            TalkCondition.fncMeStudentMorning = new funcDelegate(TalkCondition.chkMeStudentMorning);
        }
        // ID 328 is MeStudentMorning.
        array330[num327] = TalkCondition.fncMeStudentMorning;
        funcDelegate[] array331 = array;
        int num328 = 329;
        if (TalkCondition.fncYouStudentMorning == null)
        {
            TalkCondition.fncYouStudentMorning = new funcDelegate(TalkCondition.chkYouStudentMorning);
        }
        // ID 329 is YouStudentMorning.
        array331[num328] = TalkCondition.fncYouStudentMorning;
        funcDelegate[] array332 = array;
        int num329 = 330;
        if (TalkCondition.fncMeStudentDay1st == null)
        {
            TalkCondition.fncMeStudentDay1st = new funcDelegate(TalkCondition.chkMeStudentDay1st);
        }
        // ID 330 is MeStudentDay1st.
        array332[num329] = TalkCondition.fncMeStudentDay1st;
        funcDelegate[] array333 = array;
        int num330 = 331;
        if (TalkCondition.fncYouStudentDay1st == null)
        {
            TalkCondition.fncYouStudentDay1st = new funcDelegate(TalkCondition.chkYouStudentDay1st);
        }
        // ID 331 is YouStudentDay1st.
        array333[num330] = TalkCondition.fncYouStudentDay1st;
        funcDelegate[] array334 = array;
        int num331 = 332;
        if (TalkCondition.fncTimeOnlyMorning == null)
        {
            // ID 332 is morning only. IDs 344 to 347 below split the day into evening/night,
            // daytime, night and afternoon.
            TalkCondition.fncTimeOnlyMorning = new funcDelegate(TalkCondition.chkTimeOnlyMorning);
        }
        // ID 332 is TimeOnlyMorning.
        array334[num331] = TalkCondition.fncTimeOnlyMorning;
        funcDelegate[] array335 = array;
        int num332 = 333;
        if (TalkCondition.fncMeLoverAndFamily == null)
        {
            TalkCondition.fncMeLoverAndFamily = new funcDelegate(TalkCondition.chkMeLoverAndFamily);
        }
        // ID 333 is MeLoverAndFamily.
        array335[num332] = TalkCondition.fncMeLoverAndFamily;
        funcDelegate[] array336 = array;
        int num333 = 334;
        if (TalkCondition.fncMeMasterTemple == null)
        {
            TalkCondition.fncMeMasterTemple = new funcDelegate(TalkCondition.chkMeMasterTemple);
        }
        // ID 334 is MeMasterTemple.
        array336[num333] = TalkCondition.fncMeMasterTemple;
        funcDelegate[] array337 = array;
        int num334 = 335;
        if (TalkCondition.fncYouMasterTemple == null)
        {
            TalkCondition.fncYouMasterTemple = new funcDelegate(TalkCondition.chkYouMasterTemple);
        }
        // ID 335 is YouMasterTemple.
        array337[num334] = TalkCondition.fncYouMasterTemple;
        funcDelegate[] array338 = array;
        int num335 = 336;
        if (TalkCondition.fncYouNotEquipFaceMask == null)
        {
            TalkCondition.fncYouNotEquipFaceMask = new funcDelegate(TalkCondition.chkYouNotEquipFaceMask);
        }
        // ID 336 is YouNotEquipFaceMask, the negated name of 165.
        array338[num335] = TalkCondition.fncYouNotEquipFaceMask;
        funcDelegate[] array339 = array;
        int num336 = 337;
        if (TalkCondition.fncMeStanding == null)
        {
            TalkCondition.fncMeStanding = new funcDelegate(TalkCondition.chkMeStanding);
        }
        // ID 337 is MeStanding. The listener's standing check is at 367, and the Not forms are at
        // 372 and 373.
        array339[num336] = TalkCondition.fncMeStanding;
        funcDelegate[] array340 = array;
        int num337 = 338;
        if (TalkCondition.fncYouOthers == null)
        {
            TalkCondition.fncYouOthers = new funcDelegate(TalkCondition.chkYouOthers);
        }
        // ID 338 is YouOthers. NotYouOthers is at 382, and YouOthers2 is at 411.
        array340[num337] = TalkCondition.fncYouOthers;
        funcDelegate[] array341 = array;
        int num338 = 339;
        if (TalkCondition.fncQuestOwnMe == null)
        {
            TalkCondition.fncQuestOwnMe = new funcDelegate(TalkCondition.chkQuestOwnMe);
        }
        // ID 339 is QuestOwnMe. Slots 2 and 3 are at 483 and 484, and the table has no slot-4 own
        // check.
        array341[num338] = TalkCondition.fncQuestOwnMe;
        funcDelegate[] array342 = array;
        int num339 = 340;
        if (TalkCondition.fncQuestOwnYou == null)
        {
            TalkCondition.fncQuestOwnYou = new funcDelegate(TalkCondition.chkQuestOwnYou);
        }
        // ID 340 is QuestOwnYou. Slots 2 and 3 are at 485 and 486.
        array342[num339] = TalkCondition.fncQuestOwnYou;
        funcDelegate[] array343 = array;
        int num340 = 341;
        if (TalkCondition.fncActiveQuestNPC == null)
        {
            TalkCondition.fncActiveQuestNPC = new funcDelegate(TalkCondition.chkActiveQuestNPC);
        }
        // ID 341 is ActiveQuestNPC. Slots 2 and 3 are at 491 and 492.
        array343[num340] = TalkCondition.fncActiveQuestNPC;
        funcDelegate[] array344 = array;
        int num341 = 342;
        if (TalkCondition.fncOutside == null)
        {
            TalkCondition.fncOutside = new funcDelegate(TalkCondition.chkOutside);
        }
        // ID 342 is Outside, paired with Inside at 343.
        array344[num341] = TalkCondition.fncOutside;
        funcDelegate[] array345 = array;
        int num342 = 343;
        if (TalkCondition.fncInside == null)
        {
            TalkCondition.fncInside = new funcDelegate(TalkCondition.chkInside);
        }
        // ID 343 is Inside.
        array345[num342] = TalkCondition.fncInside;
        funcDelegate[] array346 = array;
        int num343 = 344;
        if (TalkCondition.fncTimeEveningNight == null)
        {
            TalkCondition.fncTimeEveningNight = new funcDelegate(TalkCondition.chkTimeEveningNight);
        }
        // ID 344 is TimeEveningNight.
        array346[num343] = TalkCondition.fncTimeEveningNight;
        funcDelegate[] array347 = array;
        int num344 = 345;
        if (TalkCondition.fncDayTime == null)
        {
            TalkCondition.fncDayTime = new funcDelegate(TalkCondition.chkDayTime);
        }
        // ID 345 is DayTime.
        array347[num344] = TalkCondition.fncDayTime;
        funcDelegate[] array348 = array;
        int num345 = 346;
        if (TalkCondition.fncTimeNight == null)
        {
            TalkCondition.fncTimeNight = new funcDelegate(TalkCondition.chkTimeNight);
        }
        // ID 346 is TimeNight.
        array348[num345] = TalkCondition.fncTimeNight;
        funcDelegate[] array349 = array;
        int num346 = 347;
        if (TalkCondition.fncTimeAfternoon == null)
        {
            TalkCondition.fncTimeAfternoon = new funcDelegate(TalkCondition.chkTimeAfternoon);
        }
        // ID 347 is TimeAfternoon. AfternoonDateTime at 218 is a separate date-time check.
        array349[num346] = TalkCondition.fncTimeAfternoon;
        funcDelegate[] array350 = array;
        int num347 = 348;
        if (TalkCondition.fncYouHappyM115 == null)
        {
            TalkCondition.fncYouHappyM115 = new funcDelegate(TalkCondition.chkYouHappyM115);
        }
        // ID 348 is YouHappyM115. YouHappyLow115 at 360 carries the same number.
        array350[num347] = TalkCondition.fncYouHappyM115;
        funcDelegate[] array351 = array;
        int num348 = 349;
        if (TalkCondition.fncMeManpuku8over == null)
        {
            TalkCondition.fncMeManpuku8over = new funcDelegate(TalkCondition.chkMeManpuku8over);
        }
        // ID 349 is MeManpuku8over, paired with the lower form at 350.
        array351[num348] = TalkCondition.fncMeManpuku8over;
        funcDelegate[] array352 = array;
        int num349 = 350;
        if (TalkCondition.fncMeManpuku8lower == null)
        {
            TalkCondition.fncMeManpuku8lower = new funcDelegate(TalkCondition.chkMeManpuku8lower);
        }
        // ID 350 is MeManpuku8lower.
        array352[num349] = TalkCondition.fncMeManpuku8lower;
        funcDelegate[] array353 = array;
        int num350 = 351;
        if (TalkCondition.fncMeNPC == null)
        {
            TalkCondition.fncMeNPC = new funcDelegate(TalkCondition.chkMeNPC);
        }
        // ID 351 is MeNPC.
        array353[num350] = TalkCondition.fncMeNPC;
        funcDelegate[] array354 = array;
        int num351 = 352;
        if (TalkCondition.fncYouHungry2Upper == null)
        {
            TalkCondition.fncYouHungry2Upper = new funcDelegate(TalkCondition.chkYouHungry2Upper);
        }
        // ID 352 is YouHungry2Upper.
        array354[num351] = TalkCondition.fncYouHungry2Upper;
        funcDelegate[] array355 = array;
        int num352 = 353;
        // IDs 353 and 354 form an either/or pair over the kind of year.
        if (TalkCondition.fncThisWhiteYear == null)
        {
            TalkCondition.fncThisWhiteYear = new funcDelegate(TalkCondition.chkThisWhiteYear);
        }
        // ID 353 is ThisWhiteYear.
        array355[num352] = TalkCondition.fncThisWhiteYear;
        funcDelegate[] array356 = array;
        int num353 = 354;
        if (TalkCondition.fncThisNormalYear == null)
        {
            TalkCondition.fncThisNormalYear = new funcDelegate(TalkCondition.chkThisNormalYear);
        }
        // ID 354 is ThisNormalYear.
        array356[num353] = TalkCondition.fncThisNormalYear;
        funcDelegate[] array357 = array;
        int num354 = 355;
        if (TalkCondition.fncYouNPC == null)
        {
            TalkCondition.fncYouNPC = new funcDelegate(TalkCondition.chkYouNPC);
        }
        // ID 355 is YouNPC.
        array357[num354] = TalkCondition.fncYouNPC;
        funcDelegate[] array358 = array;
        int num355 = 356;
        if (TalkCondition.fncLowImpress == null)
        {
            TalkCondition.fncLowImpress = new funcDelegate(TalkCondition.chkLowImpress);
        }
        // ID 356 is LowImpress.
        array358[num355] = TalkCondition.fncLowImpress;
        funcDelegate[] array359 = array;
        int num356 = 357;
        if (TalkCondition.fncHandWelcome == null)
        {
            TalkCondition.fncHandWelcome = new funcDelegate(TalkCondition.chkHandWelcome);
        }
        // ID 357 is HandWelcome.
        array359[num356] = TalkCondition.fncHandWelcome;
        funcDelegate[] array360 = array;
        int num357 = 358;
        // The digits in the gamble names (1 to 4, 22 to 29) are day ranges as written in the
        // method names. The bounds themselves are checked inside the methods.
        if (TalkCondition.fncDayGamble1_4 == null)
        {
            TalkCondition.fncDayGamble1_4 = new funcDelegate(TalkCondition.chkDayGamble1_4);
        }
        // ID 358 is DayGamble1_4.
        array360[num357] = TalkCondition.fncDayGamble1_4;
        funcDelegate[] array361 = array;
        int num358 = 359;
        if (TalkCondition.fncDayGamble22_29 == null)
        {
            TalkCondition.fncDayGamble22_29 = new funcDelegate(TalkCondition.chkDayGamble22_29);
        }
        // ID 359 is DayGamble22_29.
        array361[num358] = TalkCondition.fncDayGamble22_29;
        funcDelegate[] array362 = array;
        int num359 = 360;
        if (TalkCondition.fncYouHappyLow115 == null)
        {
            TalkCondition.fncYouHappyLow115 = new funcDelegate(TalkCondition.chkYouHappyLow115);
        }
        // ID 360 is YouHappyLow115.
        array362[num359] = TalkCondition.fncYouHappyLow115;
        funcDelegate[] array363 = array;
        int num360 = 361;
        if (TalkCondition.fncMeNotTraveler == null)
        {
            TalkCondition.fncMeNotTraveler = new funcDelegate(TalkCondition.chkMeNotTraveler);
        }
        // ID 361 is MeNotTraveler, the negated name of 74.
        array363[num360] = TalkCondition.fncMeNotTraveler;
        funcDelegate[] array364 = array;
        int num361 = 362;
        if (TalkCondition.fncYouNotLover == null)
        {
            TalkCondition.fncYouNotLover = new funcDelegate(TalkCondition.chkYouNotLover);
        }
        // ID 362 is YouNotLover.
        array364[num361] = TalkCondition.fncYouNotLover;
        funcDelegate[] array365 = array;
        int num362 = 363;
        if (TalkCondition.fncStudentOr == null)
        {
            TalkCondition.fncStudentOr = new funcDelegate(TalkCondition.chkStudentOr);
        }
        // ID 363 is StudentOr.
        array365[num362] = TalkCondition.fncStudentOr;
        funcDelegate[] array366 = array;
        int num363 = 364;
        // The digits in this name, and ID 365 "Not364", refer to other IDs in this table: 326, 327
        // and 364. Moving those IDs changes what these checks mean by name.
        if (TalkCondition.fncMorning1st326_327 == null)
        {
            TalkCondition.fncMorning1st326_327 = new funcDelegate(TalkCondition.chkMorning1st326_327);
        }
        // ID 364. At this point, IDs 326 and 327 hold MeChildDate and YouChildDate.
        array366[num363] = TalkCondition.fncMorning1st326_327;
        funcDelegate[] array367 = array;
        int num364 = 365;
        if (TalkCondition.fncNot364 == null)
        {
            TalkCondition.fncNot364 = new funcDelegate(TalkCondition.chkNot364);
        }
        // ID 365. Its name points at the slot just before it.
        array367[num364] = TalkCondition.fncNot364;
        funcDelegate[] array368 = array;
        int num365 = 366;
        if (TalkCondition.fncNotYouTodayEnemy == null)
        {
            TalkCondition.fncNotYouTodayEnemy = new funcDelegate(TalkCondition.chkNotYouTodayEnemy);
        }
        // ID 366 is NotYouTodayEnemy, the negated name of 87.
        array368[num365] = TalkCondition.fncNotYouTodayEnemy;
        funcDelegate[] array369 = array;
        int num366 = 367;
        // IDs 367 to 377 are posture checks. Standing, sitting and sleeping come in Me/You pairs,
        // then the same six negated.
        if (TalkCondition.fncYouStanding == null)
        {
            TalkCondition.fncYouStanding = new funcDelegate(TalkCondition.chkYouStanding);
        }
        // ID 367 is YouStanding. The speaker's standing check is at 337, outside this run.
        array369[num366] = TalkCondition.fncYouStanding;
        funcDelegate[] array370 = array;
        int num367 = 368;
        if (TalkCondition.fncMeSitting == null)
        {
            TalkCondition.fncMeSitting = new funcDelegate(TalkCondition.chkMeSitting);
        }
        // ID 368 is MeSitting.
        array370[num367] = TalkCondition.fncMeSitting;
        funcDelegate[] array371 = array;
        int num368 = 369;
        if (TalkCondition.fncYouSitting == null)
        {
            TalkCondition.fncYouSitting = new funcDelegate(TalkCondition.chkYouSitting);
        }
        // ID 369 is YouSitting.
        array371[num368] = TalkCondition.fncYouSitting;
        funcDelegate[] array372 = array;
        int num369 = 370;
        if (TalkCondition.fncMeSleeping == null)
        {
            TalkCondition.fncMeSleeping = new funcDelegate(TalkCondition.chkMeSleeping);
        }
        // ID 370 is MeSleeping.
        array372[num369] = TalkCondition.fncMeSleeping;
        funcDelegate[] array373 = array;
        int num370 = 371;
        if (TalkCondition.fncYouSleeping == null)
        {
            TalkCondition.fncYouSleeping = new funcDelegate(TalkCondition.chkYouSleeping);
        }
        // ID 371 is YouSleeping.
        array373[num370] = TalkCondition.fncYouSleeping;
        funcDelegate[] array374 = array;
        int num371 = 372;
        if (TalkCondition.fncNotMeStanding == null)
        {
            TalkCondition.fncNotMeStanding = new funcDelegate(TalkCondition.chkNotMeStanding);
        }
        // ID 372 is NotMeStanding, whose positive is at 337. For YouStanding, sitting and
        // sleeping, the Not form is ID + 6; for example, 368 + 6 = 374.
        array374[num371] = TalkCondition.fncNotMeStanding;
        funcDelegate[] array375 = array;
        int num372 = 373;
        if (TalkCondition.fncNotYouStanding == null)
        {
            TalkCondition.fncNotYouStanding = new funcDelegate(TalkCondition.chkNotYouStanding);
        }
        // ID 373 is NotYouStanding: 367 + 6.
        array375[num372] = TalkCondition.fncNotYouStanding;
        funcDelegate[] array376 = array;
        int num373 = 374;
        if (TalkCondition.fncNotMeSitting == null)
        {
            TalkCondition.fncNotMeSitting = new funcDelegate(TalkCondition.chkNotMeSitting);
        }
        // ID 374 is NotMeSitting: 368 + 6.
        array376[num373] = TalkCondition.fncNotMeSitting;
        funcDelegate[] array377 = array;
        int num374 = 375;
        if (TalkCondition.fncNotYouSitting == null)
        {
            TalkCondition.fncNotYouSitting = new funcDelegate(TalkCondition.chkNotYouSitting);
        }
        // ID 375 is NotYouSitting: 369 + 6.
        array377[num374] = TalkCondition.fncNotYouSitting;
        funcDelegate[] array378 = array;
        int num375 = 376;
        if (TalkCondition.fncNotMeSleeping == null)
        {
            TalkCondition.fncNotMeSleeping = new funcDelegate(TalkCondition.chkNotMeSleeping);
        }
        // ID 376 is NotMeSleeping: 370 + 6.
        array378[num375] = TalkCondition.fncNotMeSleeping;
        funcDelegate[] array379 = array;
        int num376 = 377;
        if (TalkCondition.fncNotYouSleeping == null)
        {
            TalkCondition.fncNotYouSleeping = new funcDelegate(TalkCondition.chkNotYouSleeping);
        }
        // ID 377 is NotYouSleeping: 371 + 6.
        array379[num376] = TalkCondition.fncNotYouSleeping;
        funcDelegate[] array380 = array;
        int num377 = 378;
        // IDs 378 to 381 test birth or "kitoku" today. Their negations are at 542 to 545.
        if (TalkCondition.fncMeBoneToday == null)
        {
            TalkCondition.fncMeBoneToday = new funcDelegate(TalkCondition.chkMeBoneToday);
        }
        // ID 378 is chkMeBoneToday. The negations at 542 to 545 spell it Born and run You before
        // Me, so MeNotBornToday is at 544.
        array380[num377] = TalkCondition.fncMeBoneToday;
        funcDelegate[] array381 = array;
        int num378 = 379;
        if (TalkCondition.fncMeKitokuToday == null)
        {
            TalkCondition.fncMeKitokuToday = new funcDelegate(TalkCondition.chkMeKitokuToday);
        }
        // ID 379 is MeKitokuToday. Its negation, MeNotKitokuToday, is at 545.
        array381[num378] = TalkCondition.fncMeKitokuToday;
        funcDelegate[] array382 = array;
        int num379 = 380;
        if (TalkCondition.fncYouBoneToday == null)
        {
            TalkCondition.fncYouBoneToday = new funcDelegate(TalkCondition.chkYouBoneToday);
        }
        // ID 380 is YouBoneToday. YouNotBornToday is at 542.
        array382[num379] = TalkCondition.fncYouBoneToday;
        funcDelegate[] array383 = array;
        int num380 = 381;
        if (TalkCondition.fncYouKitokuToday == null)
        {
            TalkCondition.fncYouKitokuToday = new funcDelegate(TalkCondition.chkYouKitokuToday);
        }
        // ID 381 is YouKitokuToday. YouNotKitokuToday is at 543.
        array383[num380] = TalkCondition.fncYouKitokuToday;
        funcDelegate[] array384 = array;
        int num381 = 382;
        if (TalkCondition.fncNotYouOthers == null)
        {
            TalkCondition.fncNotYouOthers = new funcDelegate(TalkCondition.chkNotYouOthers);
        }
        // ID 382 is NotYouOthers, the negated name of 338.
        array384[num381] = TalkCondition.fncNotYouOthers;
        funcDelegate[] array385 = array;
        int num382 = 383;
        if (TalkCondition.fncNotNewBookQuest == null)
        {
            TalkCondition.fncNotNewBookQuest = new funcDelegate(TalkCondition.chkNotNewBookQuest);
        }
        // ID 383 is NotNewBookQuest, of 140.
        array385[num382] = TalkCondition.fncNotNewBookQuest;
        funcDelegate[] array386 = array;
        int num383 = 384;
        if (TalkCondition.fncNotNewBarQuest == null)
        {
            TalkCondition.fncNotNewBarQuest = new funcDelegate(TalkCondition.chkNotNewBarQuest);
        }
        // ID 384 is NotNewBarQuest, of 141.
        array386[num383] = TalkCondition.fncNotNewBarQuest;
        funcDelegate[] array387 = array;
        int num384 = 385;
        if (TalkCondition.fncYouPurposeNow == null)
        {
            TalkCondition.fncYouPurposeNow = new funcDelegate(TalkCondition.chkYouPurposeNow);
        }
        // ID 385 is YouPurposeNow. Its negated name is at 271.
        array387[num384] = TalkCondition.fncYouPurposeNow;
        funcDelegate[] array388 = array;
        int num385 = 386;
        if (TalkCondition.fncNotMyHandFlower == null)
        {
            TalkCondition.fncNotMyHandFlower = new funcDelegate(TalkCondition.chkNotMyHandFlower);
        }
        // ID 386 is NotMyHandFlower, of 155.
        array388[num385] = TalkCondition.fncNotMyHandFlower;
        funcDelegate[] array389 = array;
        int num386 = 387;
        if (TalkCondition.fncOkMakeChild == null)
        {
            TalkCondition.fncOkMakeChild = new funcDelegate(TalkCondition.chkOkMakeChild);
        }
        // ID 387 is OkMakeChild. The infertility pair is at 422 and 423.
        array389[num386] = TalkCondition.fncOkMakeChild;
        funcDelegate[] array390 = array;
        int num387 = 388;
        if (TalkCondition.fncMeLifeLow2Year == null)
        {
            TalkCondition.fncMeLifeLow2Year = new funcDelegate(TalkCondition.chkMeLifeLow2Year);
        }
        // ID 388 is MeLifeLow2Year.
        array390[num387] = TalkCondition.fncMeLifeLow2Year;
        funcDelegate[] array391 = array;
        int num388 = 389;
        if (TalkCondition.fncYouNotBadSmell == null)
        {
            TalkCondition.fncYouNotBadSmell = new funcDelegate(TalkCondition.chkYouNotBadSmell);
        }
        // ID 389 is YouNotBadSmell, of 319.
        array391[num388] = TalkCondition.fncYouNotBadSmell;
        funcDelegate[] array392 = array;
        int num389 = 390;
        if (TalkCondition.fncMyHand4401 == null)
        {
            TalkCondition.fncMyHand4401 = new funcDelegate(TalkCondition.chkMyHand4401);
        }
        // ID 390 is MyHand4401. The digits are part of the name, and MyNoHand4401 at 391 is the
        // negated form.
        array392[num389] = TalkCondition.fncMyHand4401;
        funcDelegate[] array393 = array;
        int num390 = 391;
        if (TalkCondition.fncMyNoHand4401 == null)
        {
            TalkCondition.fncMyNoHand4401 = new funcDelegate(TalkCondition.chkMyNoHand4401);
        }
        // ID 391 is MyNoHand4401.
        array393[num390] = TalkCondition.fncMyNoHand4401;
        funcDelegate[] array394 = array;
        int num391 = 392;
        if (TalkCondition.fncYouBeforeBattle == null)
        {
            TalkCondition.fncYouBeforeBattle = new funcDelegate(TalkCondition.chkYouBeforeBattle);
        }
        // ID 392 is YouBeforeBattle.
        array394[num391] = TalkCondition.fncYouBeforeBattle;
        funcDelegate[] array395 = array;
        int num392 = 393;
        if (TalkCondition.fncMyFreeLove == null)
        {
            TalkCondition.fncMyFreeLove = new funcDelegate(TalkCondition.chkMyFreeLove);
        }
        // ID 393 is MyFreeLove.
        array395[num392] = TalkCondition.fncMyFreeLove;
        funcDelegate[] array396 = array;
        int num393 = 394;
        if (TalkCondition.fncMeNotBattleToday == null)
        {
            TalkCondition.fncMeNotBattleToday = new funcDelegate(TalkCondition.chkMeNotBattleToday);
        }
        // ID 394 is MeNotBattleToday.
        array396[num393] = TalkCondition.fncMeNotBattleToday;
        funcDelegate[] array397 = array;
        int num394 = 395;
        if (TalkCondition.fncYouBattleToday == null)
        {
            TalkCondition.fncYouBattleToday = new funcDelegate(TalkCondition.chkYouBattleToday);
        }
        // ID 395 is YouBattleToday.
        array397[num394] = TalkCondition.fncYouBattleToday;
        funcDelegate[] array398 = array;
        int num395 = 396;
        if (TalkCondition.fncYouNotBattleToday == null)
        {
            TalkCondition.fncYouNotBattleToday = new funcDelegate(TalkCondition.chkYouNotBattleToday);
        }
        // ID 396 is YouNotBattleToday: 395 + 1.
        array398[num395] = TalkCondition.fncYouNotBattleToday;
        funcDelegate[] array399 = array;
        int num396 = 397;
        if (TalkCondition.fncMyHandByeByeItem == null)
        {
            TalkCondition.fncMyHandByeByeItem = new funcDelegate(TalkCondition.chkMyHandByeByeItem);
        }
        // ID 397 is MyHandByeByeItem.
        array399[num396] = TalkCondition.fncMyHandByeByeItem;
        funcDelegate[] array400 = array;
        int num397 = 398;
        if (TalkCondition.fncMyNotHandByeByeItem == null)
        {
            TalkCondition.fncMyNotHandByeByeItem = new funcDelegate(TalkCondition.chkMyNotHandByeByeItem);
        }
        // ID 398 is MyNotHandByeByeItem.
        array400[num397] = TalkCondition.fncMyNotHandByeByeItem;
        funcDelegate[] array401 = array;
        int num398 = 399;
        // IDs 399 to 410 come in groups of four per friend tier (Friend, GoodFriend, BestFriend):
        // at limit, not at limit, overwrite, not overwrite.
        if (TalkCondition.fncMyLimitFriends == null)
        {
            TalkCondition.fncMyLimitFriends = new funcDelegate(TalkCondition.chkMyLimitFriends);
        }
        // ID 399. The tiers start at 399, 403 and 407, so a role in tier t sits at 399 + 4t +
        // role. For example, the BestFriend overwrite is at 399 + 8 + 2 = 409.
        array401[num398] = TalkCondition.fncMyLimitFriends;
        funcDelegate[] array402 = array;
        int num399 = 400;
        if (TalkCondition.fncMyNotLimitFriends == null)
        {
            TalkCondition.fncMyNotLimitFriends = new funcDelegate(TalkCondition.chkMyNotLimitFriends);
        }
        // ID 400 is MyNotLimitFriends: 399 + 1.
        array402[num399] = TalkCondition.fncMyNotLimitFriends;
        funcDelegate[] array403 = array;
        int num400 = 401;
        if (TalkCondition.fncOverriteFriend == null)
        {
            TalkCondition.fncOverriteFriend = new funcDelegate(TalkCondition.chkOverriteFriend);
        }
        // ID 401 is chkOverriteFriend, spelled as it stands: 399 + 2.
        array403[num400] = TalkCondition.fncOverriteFriend;
        funcDelegate[] array404 = array;
        int num401 = 402;
        if (TalkCondition.fncNotOverriteFriend == null)
        {
            TalkCondition.fncNotOverriteFriend = new funcDelegate(TalkCondition.chkNotOverriteFriend);
        }
        // ID 402 is NotOverriteFriend: 399 + 3.
        array404[num401] = TalkCondition.fncNotOverriteFriend;
        funcDelegate[] array405 = array;
        int num402 = 403;
        if (TalkCondition.fncMyLimitGoodFriend == null)
        {
            TalkCondition.fncMyLimitGoodFriend = new funcDelegate(TalkCondition.chkMyLimitGoodFriend);
        }
        // ID 403 is MyLimitGoodFriend, the start of tier 1.
        array405[num402] = TalkCondition.fncMyLimitGoodFriend;
        funcDelegate[] array406 = array;
        int num403 = 404;
        if (TalkCondition.fncMyNotLimitGoodFriend == null)
        {
            TalkCondition.fncMyNotLimitGoodFriend = new funcDelegate(TalkCondition.chkMyNotLimitGoodFriend);
        }
        // ID 404 is MyNotLimitGoodFriend.
        array406[num403] = TalkCondition.fncMyNotLimitGoodFriend;
        funcDelegate[] array407 = array;
        int num404 = 405;
        if (TalkCondition.fncOverriteGoodFriend == null)
        {
            TalkCondition.fncOverriteGoodFriend = new funcDelegate(TalkCondition.chkOverriteGoodFriend);
        }
        // ID 405 is OverriteGoodFriend.
        array407[num404] = TalkCondition.fncOverriteGoodFriend;
        funcDelegate[] array408 = array;
        int num405 = 406;
        if (TalkCondition.fncNotOverriteGoodFriend == null)
        {
            TalkCondition.fncNotOverriteGoodFriend = new funcDelegate(TalkCondition.chkNotOverriteGoodFriend);
        }
        // ID 406 is NotOverriteGoodFriend.
        array408[num405] = TalkCondition.fncNotOverriteGoodFriend;
        funcDelegate[] array409 = array;
        int num406 = 407;
        if (TalkCondition.fncMyLimitBestFriend == null)
        {
            TalkCondition.fncMyLimitBestFriend = new funcDelegate(TalkCondition.chkMyLimitBestFriend);
        }
        // ID 407 is MyLimitBestFriend, the start of tier 2.
        array409[num406] = TalkCondition.fncMyLimitBestFriend;
        funcDelegate[] array410 = array;
        int num407 = 408;
        if (TalkCondition.fncMyNotLimitBestFriend == null)
        {
            TalkCondition.fncMyNotLimitBestFriend = new funcDelegate(TalkCondition.chkMyNotLimitBestFriend);
        }
        // ID 408 is MyNotLimitBestFriend.
        array410[num407] = TalkCondition.fncMyNotLimitBestFriend;
        funcDelegate[] array411 = array;
        int num408 = 409;
        if (TalkCondition.fncOverriteBestFriend == null)
        {
            TalkCondition.fncOverriteBestFriend = new funcDelegate(TalkCondition.chkOverriteBestFriend);
        }
        // ID 409 is OverriteBestFriend.
        array411[num408] = TalkCondition.fncOverriteBestFriend;
        funcDelegate[] array412 = array;
        int num409 = 410;
        if (TalkCondition.fncNotOverriteBestFriend == null)
        {
            TalkCondition.fncNotOverriteBestFriend = new funcDelegate(TalkCondition.chkNotOverriteBestFriend);
        }
        // ID 410 is NotOverriteBestFriend, the last of the twelve.
        array412[num409] = TalkCondition.fncNotOverriteBestFriend;
        funcDelegate[] array413 = array;
        int num410 = 411;
        if (TalkCondition.fncYouOthers2 == null)
        {
            TalkCondition.fncYouOthers2 = new funcDelegate(TalkCondition.chkYouOthers2);
        }
        // ID 411 is YouOthers2.
        array413[num410] = TalkCondition.fncYouOthers2;
        funcDelegate[] array414 = array;
        int num411 = 412;
        if (TalkCondition.fncYouLowFriend == null)
        {
            TalkCondition.fncYouLowFriend = new funcDelegate(TalkCondition.chkYouLowFriend);
        }
        // ID 412 is YouLowFriend.
        array414[num411] = TalkCondition.fncYouLowFriend;
        funcDelegate[] array415 = array;
        int num412 = 413;
        if (TalkCondition.fncMyNotYourFriend == null)
        {
            TalkCondition.fncMyNotYourFriend = new funcDelegate(TalkCondition.chkMyNotYourFriend);
        }
        // ID 413 is MyNotYourFriend, with the reverse wording, YouNotMyFriend, at 414.
        array415[num412] = TalkCondition.fncMyNotYourFriend;
        funcDelegate[] array416 = array;
        int num413 = 414;
        if (TalkCondition.fncYouNotMyFriend == null)
        {
            TalkCondition.fncYouNotMyFriend = new funcDelegate(TalkCondition.chkYouNotMyFriend);
        }
        // ID 414 is YouNotMyFriend.
        array416[num413] = TalkCondition.fncYouNotMyFriend;
        funcDelegate[] array417 = array;
        int num414 = 415;
        if (TalkCondition.fncYouFriendRel3 == null)
        {
            TalkCondition.fncYouFriendRel3 = new funcDelegate(TalkCondition.chkYouFriendRel3);
        }
        // ID 415 is YouFriendRel3. The three Rel3 checks run from 415 to 417.
        array417[num414] = TalkCondition.fncYouFriendRel3;
        funcDelegate[] array418 = array;
        int num415 = 416;
        if (TalkCondition.fncYouGoodFriendRel3 == null)
        {
            TalkCondition.fncYouGoodFriendRel3 = new funcDelegate(TalkCondition.chkYouGoodFriendRel3);
        }
        // ID 416 is YouGoodFriendRel3.
        array418[num415] = TalkCondition.fncYouGoodFriendRel3;
        funcDelegate[] array419 = array;
        int num416 = 417;
        if (TalkCondition.fncYouRel3 == null)
        {
            TalkCondition.fncYouRel3 = new funcDelegate(TalkCondition.chkYouRel3);
        }
        // ID 417 is YouRel3.
        array419[num416] = TalkCondition.fncYouRel3;
        funcDelegate[] array420 = array;
        int num417 = 418;
        if (TalkCondition.fncLoverYou == null)
        {
            TalkCondition.fncLoverYou = new funcDelegate(TalkCondition.chkLoverYou);
        }
        // ID 418 is LoverYou.
        array420[num417] = TalkCondition.fncLoverYou;
        funcDelegate[] array421 = array;
        int num418 = 419;
        if (TalkCondition.fncHandRenameChild == null)
        {
            TalkCondition.fncHandRenameChild = new funcDelegate(TalkCondition.chkHandRenameChild);
        }
        // ID 419 is HandRenameChild.
        array421[num418] = TalkCondition.fncHandRenameChild;
        funcDelegate[] array422 = array;
        int num419 = 420;
        // The digits in these names (120 and 060) are money amounts tied to the check. The
        // comparison itself is inside each method.
        if (TalkCondition.fncHandYouMoney120 == null)
        {
            TalkCondition.fncHandYouMoney120 = new funcDelegate(TalkCondition.chkHandYouMoney120);
        }
        // ID 420 is HandYouMoney120.
        array422[num419] = TalkCondition.fncHandYouMoney120;
        funcDelegate[] array423 = array;
        int num420 = 421;
        if (TalkCondition.fncHandYouMoney060 == null)
        {
            TalkCondition.fncHandYouMoney060 = new funcDelegate(TalkCondition.chkHandYouMoney060);
        }
        // ID 421 is HandYouMoney060.
        array423[num420] = TalkCondition.fncHandYouMoney060;
        funcDelegate[] array424 = array;
        int num421 = 422;
        if (TalkCondition.fncInfertility == null)
        {
            TalkCondition.fncInfertility = new funcDelegate(TalkCondition.chkInfertility);
        }
        // ID 422 is Infertility, with NotInfertility at 423.
        array424[num421] = TalkCondition.fncInfertility;
        funcDelegate[] array425 = array;
        int num422 = 423;
        if (TalkCondition.fncNotInfertility == null)
        {
            TalkCondition.fncNotInfertility = new funcDelegate(TalkCondition.chkNotInfertility);
        }
        // ID 423 is NotInfertility.
        array425[num422] = TalkCondition.fncNotInfertility;
        funcDelegate[] array426 = array;
        int num423 = 424;
        if (TalkCondition.fncFreeTravelerNPC == null)
        {
            TalkCondition.fncFreeTravelerNPC = new funcDelegate(TalkCondition.chkFreeTravelerNPC);
        }
        // ID 424 is FreeTravelerNPC.
        array426[num423] = TalkCondition.fncFreeTravelerNPC;
        funcDelegate[] array427 = array;
        int num424 = 425;
        if (TalkCondition.fncNotMeHandAmulet == null)
        {
            TalkCondition.fncNotMeHandAmulet = new funcDelegate(TalkCondition.chkNotMeHandAmulet);
        }
        // ID 425 is NotMeHandAmulet, of 130.
        array427[num424] = TalkCondition.fncNotMeHandAmulet;
        funcDelegate[] array428 = array;
        int num425 = 426;
        if (TalkCondition.fncMeHandMudDumpling == null)
        {
            TalkCondition.fncMeHandMudDumpling = new funcDelegate(TalkCondition.chkMeHandMudDumpling);
        }
        // ID 426 is MeHandMudDumpling.
        array428[num425] = TalkCondition.fncMeHandMudDumpling;
        funcDelegate[] array429 = array;
        int num426 = 427;
        if (TalkCondition.fncMeEquipFaceMask == null)
        {
            TalkCondition.fncMeEquipFaceMask = new funcDelegate(TalkCondition.chkMeEquipFaceMask);
        }
        // ID 427 is MeEquipFaceMask, with its Not form at 428.
        array429[num426] = TalkCondition.fncMeEquipFaceMask;
        funcDelegate[] array430 = array;
        int num427 = 428;
        if (TalkCondition.fncNotMeEquipFaceMask == null)
        {
            TalkCondition.fncNotMeEquipFaceMask = new funcDelegate(TalkCondition.chkNotMeEquipFaceMask);
        }
        // ID 428 is NotMeEquipFaceMask.
        array430[num427] = TalkCondition.fncNotMeEquipFaceMask;
        funcDelegate[] array431 = array;
        int num428 = 429;
        if (TalkCondition.fncMeNotOldman == null)
        {
            TalkCondition.fncMeNotOldman = new funcDelegate(TalkCondition.chkMeNotOldman);
        }
        // ID 429 is MeNotOldman.
        array431[num428] = TalkCondition.fncMeNotOldman;
        funcDelegate[] array432 = array;
        int num429 = 430;
        if (TalkCondition.fncYouNotOldman == null)
        {
            TalkCondition.fncYouNotOldman = new funcDelegate(TalkCondition.chkYouNotOldman);
        }
        // ID 430 is YouNotOldman.
        array432[num429] = TalkCondition.fncYouNotOldman;
        funcDelegate[] array433 = array;
        int num430 = 431;
        if (TalkCondition.fncMeNotEmptyChild == null)
        {
            TalkCondition.fncMeNotEmptyChild = new funcDelegate(TalkCondition.chkMeNotEmptyChild);
        }
        // ID 431 is MeNotEmptyChild. It comes before its positive, MeEmptyChild, at 432.
        array433[num430] = TalkCondition.fncMeNotEmptyChild;
        funcDelegate[] array434 = array;
        int num431 = 432;
        if (TalkCondition.fncMeEmptyChild == null)
        {
            TalkCondition.fncMeEmptyChild = new funcDelegate(TalkCondition.chkMeEmptyChild);
        }
        // ID 432 is MeEmptyChild.
        array434[num431] = TalkCondition.fncMeEmptyChild;
        funcDelegate[] array435 = array;
        int num432 = 433;
        if (TalkCondition.fncHandEgg == null)
        {
            TalkCondition.fncHandEgg = new funcDelegate(TalkCondition.chkHandEgg);
        }
        // ID 433 is HandEgg, with NotHandEgg at 434.
        array435[num432] = TalkCondition.fncHandEgg;
        funcDelegate[] array436 = array;
        int num433 = 434;
        if (TalkCondition.fncNotHandEgg == null)
        {
            TalkCondition.fncNotHandEgg = new funcDelegate(TalkCondition.chkNotHandEgg);
        }
        // ID 434 is NotHandEgg.
        array436[num433] = TalkCondition.fncNotHandEgg;
        funcDelegate[] array437 = array;
        int num434 = 435;
        if (TalkCondition.fncLifeLeft2to6 == null)
        {
            TalkCondition.fncLifeLeft2to6 = new funcDelegate(TalkCondition.chkLifeLeft2to6);
        }
        // ID 435 is LifeLeft2to6. The per-side range checks are at 518 and 519.
        array437[num434] = TalkCondition.fncLifeLeft2to6;
        funcDelegate[] array438 = array;
        int num435 = 436;
        if (TalkCondition.fncYouLowLeft2Year == null)
        {
            TalkCondition.fncYouLowLeft2Year = new funcDelegate(TalkCondition.chkYouLowLeft2Year);
        }
        // ID 436 is YouLowLeft2Year. The speaker form, MeLifeLow2Year, is at 388.
        array438[num435] = TalkCondition.fncYouLowLeft2Year;
        funcDelegate[] array439 = array;
        int num436 = 437;
        if (TalkCondition.fncAgeUpper25 == null)
        {
            TalkCondition.fncAgeUpper25 = new funcDelegate(TalkCondition.chkAgeUpper25);
        }
        // ID 437 is AgeUpper25, paired with AgeLower25 at 438.
        array439[num436] = TalkCondition.fncAgeUpper25;
        funcDelegate[] array440 = array;
        int num437 = 438;
        if (TalkCondition.fncAgeLower25 == null)
        {
            TalkCondition.fncAgeLower25 = new funcDelegate(TalkCondition.chkAgeLower25);
        }
        // ID 438 is AgeLower25.
        array440[num437] = TalkCondition.fncAgeLower25;
        funcDelegate[] array441 = array;
        int num438 = 439;
        if (TalkCondition.fncHandCandy == null)
        {
            TalkCondition.fncHandCandy = new funcDelegate(TalkCondition.chkHandCandy);
        }
        // ID 439 is HandCandy, with NotHandCandy at 440. Sweets are checked at 564 to 568.
        array441[num438] = TalkCondition.fncHandCandy;
        funcDelegate[] array442 = array;
        int num439 = 440;
        if (TalkCondition.fncNotHandCandy == null)
        {
            TalkCondition.fncNotHandCandy = new funcDelegate(TalkCondition.chkNotHandCandy);
        }
        // ID 440 is NotHandCandy.
        array442[num439] = TalkCondition.fncNotHandCandy;
        funcDelegate[] array443 = array;
        int num440 = 441;
        if (TalkCondition.fncMyLeftLifeUpper2 == null)
        {
            TalkCondition.fncMyLeftLifeUpper2 = new funcDelegate(TalkCondition.chkMyLeftLifeUpper2);
        }
        // ID 441 is MyLeftLifeUpper2.
        array443[num440] = TalkCondition.fncMyLeftLifeUpper2;
        funcDelegate[] array444 = array;
        int num441 = 442;
        if (TalkCondition.fncYouLeftLifeUpper2 == null)
        {
            TalkCondition.fncYouLeftLifeUpper2 = new funcDelegate(TalkCondition.chkYouLeftLifeUpper2);
        }
        // ID 442 is YouLeftLifeUpper2.
        array444[num441] = TalkCondition.fncYouLeftLifeUpper2;
        funcDelegate[] array445 = array;
        int num442 = 443;
        if (TalkCondition.fncYouElite == null)
        {
            TalkCondition.fncYouElite = new funcDelegate(TalkCondition.chkYouElite);
        }
        // ID 443 is YouElite.
        array445[num442] = TalkCondition.fncYouElite;
        funcDelegate[] array446 = array;
        int num443 = 444;
        if (TalkCondition.fncYouNotElite == null)
        {
            TalkCondition.fncYouNotElite = new funcDelegate(TalkCondition.chkYouNotElite);
        }
        // ID 444 is YouNotElite: 443 + 1.
        array446[num443] = TalkCondition.fncYouNotElite;
        funcDelegate[] array447 = array;
        int num444 = 445;
        if (TalkCondition.fncYouNotFarmer == null)
        {
            TalkCondition.fncYouNotFarmer = new funcDelegate(TalkCondition.chkYouNotFarmer);
        }
        // ID 445 is YouNotFarmer.
        array447[num444] = TalkCondition.fncYouNotFarmer;
        funcDelegate[] array448 = array;
        int num445 = 446;
        if (TalkCondition.fncYouNotImu == null)
        {
            TalkCondition.fncYouNotImu = new funcDelegate(TalkCondition.chkYouNotImu);
        }
        // ID 446 is YouNotImu.
        array448[num445] = TalkCondition.fncYouNotImu;
        funcDelegate[] array449 = array;
        int num446 = 447;
        if (TalkCondition.fncMeNotImu == null)
        {
            TalkCondition.fncMeNotImu = new funcDelegate(TalkCondition.chkMeNotImu);
        }
        // ID 447 is MeNotImu.
        array449[num446] = TalkCondition.fncMeNotImu;
        funcDelegate[] array450 = array;
        int num447 = 448;
        // IDs 448 to 451 test a wedding today or tomorrow, for the speaker and for the listener.
        if (TalkCondition.fncMeWeddingToday == null)
        {
            TalkCondition.fncMeWeddingToday = new funcDelegate(TalkCondition.chkMeWeddingToday);
        }
        // ID 448 is MeWeddingToday. This run goes Me, You for today, then Me, You for tomorrow.
        array450[num447] = TalkCondition.fncMeWeddingToday;
        funcDelegate[] array451 = array;
        int num448 = 449;
        if (TalkCondition.fncYouWeddingToday == null)
        {
            TalkCondition.fncYouWeddingToday = new funcDelegate(TalkCondition.chkYouWeddingToday);
        }
        // ID 449 is YouWeddingToday.
        array451[num448] = TalkCondition.fncYouWeddingToday;
        funcDelegate[] array452 = array;
        int num449 = 450;
        if (TalkCondition.fncMeWeddingTomorrow == null)
        {
            TalkCondition.fncMeWeddingTomorrow = new funcDelegate(TalkCondition.chkMeWeddingTomorrow);
        }
        // ID 450 is MeWeddingTomorrow.
        array452[num449] = TalkCondition.fncMeWeddingTomorrow;
        funcDelegate[] array453 = array;
        int num450 = 451;
        if (TalkCondition.fncYouWeddingTomorrow == null)
        {
            TalkCondition.fncYouWeddingTomorrow = new funcDelegate(TalkCondition.chkYouWeddingTomorrow);
        }
        // ID 451 is YouWeddingTomorrow.
        array453[num450] = TalkCondition.fncYouWeddingTomorrow;
        funcDelegate[] array454 = array;
        int num451 = 452;
        if (TalkCondition.fncHandRenameImu == null)
        {
            TalkCondition.fncHandRenameImu = new funcDelegate(TalkCondition.chkHandRenameImu);
        }
        // ID 452 is HandRenameImu.
        array454[num451] = TalkCondition.fncHandRenameImu;
        funcDelegate[] array455 = array;
        int num452 = 453;
        // IDs 453 to 456 test held-item quality. Their negations for the high-quality checks are
        // far away at 570 and 571.
        if (TalkCondition.fncMeHandHighQuality == null)
        {
            TalkCondition.fncMeHandHighQuality = new funcDelegate(TalkCondition.chkMeHandHighQuality);
        }
        // ID 453 is MeHandHighQuality. notMeHandHighQuality is at 570.
        array455[num452] = TalkCondition.fncMeHandHighQuality;
        funcDelegate[] array456 = array;
        int num453 = 454;
        if (TalkCondition.fncYouHandHighQuality == null)
        {
            TalkCondition.fncYouHandHighQuality = new funcDelegate(TalkCondition.chkYouHandHighQuality);
        }
        // ID 454 is YouHandHighQuality. notYouHandHighQuality is at 571.
        array456[num453] = TalkCondition.fncYouHandHighQuality;
        funcDelegate[] array457 = array;
        int num454 = 455;
        if (TalkCondition.fncMeHandLowQuality == null)
        {
            TalkCondition.fncMeHandLowQuality = new funcDelegate(TalkCondition.chkMeHandLowQuality);
        }
        // ID 455 is MeHandLowQuality. No Not form of either low-quality check is registered.
        array457[num454] = TalkCondition.fncMeHandLowQuality;
        funcDelegate[] array458 = array;
        int num455 = 456;
        if (TalkCondition.fncYouHandLowQuality == null)
        {
            TalkCondition.fncYouHandLowQuality = new funcDelegate(TalkCondition.chkYouHandLowQuality);
        }
        // ID 456 is YouHandLowQuality.
        array458[num455] = TalkCondition.fncYouHandLowQuality;
        funcDelegate[] array459 = array;
        int num456 = 457;
        if (TalkCondition.fncHandImuFood == null)
        {
            TalkCondition.fncHandImuFood = new funcDelegate(TalkCondition.chkHandImuFood);
        }
        // ID 457 is HandImuFood.
        array459[num456] = TalkCondition.fncHandImuFood;
        funcDelegate[] array460 = array;
        int num457 = 458;
        if (TalkCondition.fncHandImuFriend == null)
        {
            TalkCondition.fncHandImuFriend = new funcDelegate(TalkCondition.chkHandImuFriend);
        }
        // ID 458 is HandImuFriend.
        array460[num457] = TalkCondition.fncHandImuFriend;
        funcDelegate[] array461 = array;
        int num458 = 459;
        // IDs 459 to 464 are owner checks. Each positive check is paired with its "Not" form.
        if (TalkCondition.fncOwnerMan == null)
        {
            TalkCondition.fncOwnerMan = new funcDelegate(TalkCondition.chkOwnerMan);
        }
        // ID 459 is OwnerMan. Its Not form is two slots on, at 461, not adjacent.
        array461[num458] = TalkCondition.fncOwnerMan;
        funcDelegate[] array462 = array;
        int num459 = 460;
        if (TalkCondition.fncOwnerImu == null)
        {
            TalkCondition.fncOwnerImu = new funcDelegate(TalkCondition.chkOwnerImu);
        }
        // ID 460 is OwnerImu. NotOwnerImu is at 462.
        array462[num459] = TalkCondition.fncOwnerImu;
        funcDelegate[] array463 = array;
        int num460 = 461;
        if (TalkCondition.fncNotOwnerMan == null)
        {
            TalkCondition.fncNotOwnerMan = new funcDelegate(TalkCondition.chkNotOwnerMan);
        }
        // ID 461 is NotOwnerMan: 459 + 2.
        array463[num460] = TalkCondition.fncNotOwnerMan;
        funcDelegate[] array464 = array;
        int num461 = 462;
        if (TalkCondition.fncNotOwnerImu == null)
        {
            TalkCondition.fncNotOwnerImu = new funcDelegate(TalkCondition.chkNotOwnerImu);
        }
        // ID 462 is NotOwnerImu: 460 + 2.
        array464[num461] = TalkCondition.fncNotOwnerImu;
        funcDelegate[] array465 = array;
        int num462 = 463;
        if (TalkCondition.fncYouOwnerMan == null)
        {
            TalkCondition.fncYouOwnerMan = new funcDelegate(TalkCondition.chkYouOwnerMan);
        }
        // ID 463 is YouOwnerMan, with its Not form directly after at 464. The table has no You
        // form of the Imu owner check.
        array465[num462] = TalkCondition.fncYouOwnerMan;
        funcDelegate[] array466 = array;
        int num463 = 464;
        if (TalkCondition.fncNotYouOwnerMan == null)
        {
            TalkCondition.fncNotYouOwnerMan = new funcDelegate(TalkCondition.chkNotYouOwnerMan);
        }
        // ID 464 is NotYouOwnerMan.
        array466[num463] = TalkCondition.fncNotYouOwnerMan;
        funcDelegate[] array467 = array;
        int num464 = 465;
        if (TalkCondition.fncMeMigrant == null)
        {
            TalkCondition.fncMeMigrant = new funcDelegate(TalkCondition.chkMeMigrant);
        }
        // ID 465 is MeMigrant.
        array467[num464] = TalkCondition.fncMeMigrant;
        funcDelegate[] array468 = array;
        int num465 = 466;
        if (TalkCondition.fncYouMigrant == null)
        {
            TalkCondition.fncYouMigrant = new funcDelegate(TalkCondition.chkYouMigrant);
        }
        // ID 466 is YouMigrant.
        array468[num465] = TalkCondition.fncYouMigrant;
        funcDelegate[] array469 = array;
        int num466 = 467;
        if (TalkCondition.fncTodayMigrant == null)
        {
            TalkCondition.fncTodayMigrant = new funcDelegate(TalkCondition.chkTodayMigrant);
        }
        // ID 467 is TodayMigrant.
        array469[num466] = TalkCondition.fncTodayMigrant;
        funcDelegate[] array470 = array;
        int num467 = 468;
        if (TalkCondition.fncNotYouHusband == null)
        {
            TalkCondition.fncNotYouHusband = new funcDelegate(TalkCondition.chkNotYouHusband);
        }
        // ID 468 is NotYouHusband.
        array470[num467] = TalkCondition.fncNotYouHusband;
        funcDelegate[] array471 = array;
        int num468 = 469;
        if (TalkCondition.fncYouChangeHead == null)
        {
            TalkCondition.fncYouChangeHead = new funcDelegate(TalkCondition.chkYouChangeHead);
        }
        // ID 469 is YouChangeHead.
        array471[num468] = TalkCondition.fncYouChangeHead;
        funcDelegate[] array472 = array;
        int num469 = 470;
        if (TalkCondition.fncYouChangeGlass == null)
        {
            TalkCondition.fncYouChangeGlass = new funcDelegate(TalkCondition.chkYouChangeGlass);
        }
        // ID 470 is YouChangeGlass.
        array472[num469] = TalkCondition.fncYouChangeGlass;
        funcDelegate[] array473 = array;
        int num470 = 471;
        if (TalkCondition.fncYouChangeBack == null)
        {
            TalkCondition.fncYouChangeBack = new funcDelegate(TalkCondition.chkYouChangeBack);
        }
        // ID 471 is YouChangeBack.
        array473[num470] = TalkCondition.fncYouChangeBack;
        funcDelegate[] array474 = array;
        int num471 = 472;
        if (TalkCondition.fncMeHandHead == null)
        {
            TalkCondition.fncMeHandHead = new funcDelegate(TalkCondition.chkMeHandHead);
        }
        // ID 472 is MeHandHead.
        array474[num471] = TalkCondition.fncMeHandHead;
        funcDelegate[] array475 = array;
        int num472 = 473;
        if (TalkCondition.fncYouEquipHead == null)
        {
            TalkCondition.fncYouEquipHead = new funcDelegate(TalkCondition.chkYouEquipHead);
        }
        // ID 473 is YouEquipHead. YouNotEquipHead is at 535.
        array475[num472] = TalkCondition.fncYouEquipHead;
        funcDelegate[] array476 = array;
        int num473 = 474;
        if (TalkCondition.fncMeHandImuDye == null)
        {
            TalkCondition.fncMeHandImuDye = new funcDelegate(TalkCondition.chkMeHandImuDye);
        }
        // ID 474 is MeHandImuDye.
        array476[num473] = TalkCondition.fncMeHandImuDye;
        funcDelegate[] array477 = array;
        int num474 = 475;
        if (TalkCondition.fncHandHeartDrop == null)
        {
            TalkCondition.fncHandHeartDrop = new funcDelegate(TalkCondition.chkHandHeartDrop);
        }
        // ID 475 is HandHeartDrop.
        array477[num474] = TalkCondition.fncHandHeartDrop;
        funcDelegate[] array478 = array;
        int num475 = 476;
        if (TalkCondition.fncHandEnchantChange == null)
        {
            TalkCondition.fncHandEnchantChange = new funcDelegate(TalkCondition.chkHandEnchantChange);
        }
        // ID 476 is HandEnchantChange.
        array478[num475] = TalkCondition.fncHandEnchantChange;
        funcDelegate[] array479 = array;
        int num476 = 477;
        if (TalkCondition.fncHandForImu == null)
        {
            TalkCondition.fncHandForImu = new funcDelegate(TalkCondition.chkHandForImu);
        }
        // ID 477 is HandForImu.
        array479[num476] = TalkCondition.fncHandForImu;
        funcDelegate[] array480 = array;
        int num477 = 478;
        if (TalkCondition.fncHandFetusSexChange == null)
        {
            TalkCondition.fncHandFetusSexChange = new funcDelegate(TalkCondition.chkHandFetusSexChange);
        }
        // ID 478 is HandFetusSexChange.
        array480[num477] = TalkCondition.fncHandFetusSexChange;
        funcDelegate[] array481 = array;
        int num478 = 479;
        // IDs 479 to 492 are the 2nd and 3rd quest slots. They repeat the new, own and active
        // quest checks from IDs 140 to 143 and 339 to 341. Slot 4 follows at IDs 538 to 541.
        if (TalkCondition.fncNewBarQuest2 == null)
        {
            TalkCondition.fncNewBarQuest2 = new funcDelegate(TalkCondition.chkNewBarQuest2);
        }
        // ID 479 is NewBarQuest2. In this run, bar comes before book for the new-quest checks, the
        // reverse of 140 and 141.
        array481[num478] = TalkCondition.fncNewBarQuest2;
        funcDelegate[] array482 = array;
        int num479 = 480;
        if (TalkCondition.fncNewBarQuest3 == null)
        {
            TalkCondition.fncNewBarQuest3 = new funcDelegate(TalkCondition.chkNewBarQuest3);
        }
        // ID 480 is NewBarQuest3.
        array482[num479] = TalkCondition.fncNewBarQuest3;
        funcDelegate[] array483 = array;
        int num480 = 481;
        if (TalkCondition.fncNewBookQuest2 == null)
        {
            TalkCondition.fncNewBookQuest2 = new funcDelegate(TalkCondition.chkNewBookQuest2);
        }
        // ID 481 is NewBookQuest2.
        array483[num480] = TalkCondition.fncNewBookQuest2;
        funcDelegate[] array484 = array;
        int num481 = 482;
        if (TalkCondition.fncNewBookQuest3 == null)
        {
            TalkCondition.fncNewBookQuest3 = new funcDelegate(TalkCondition.chkNewBookQuest3);
        }
        // ID 482 is NewBookQuest3.
        array484[num481] = TalkCondition.fncNewBookQuest3;
        funcDelegate[] array485 = array;
        int num482 = 483;
        if (TalkCondition.fncQuestOwnMe2 == null)
        {
            TalkCondition.fncQuestOwnMe2 = new funcDelegate(TalkCondition.chkQuestOwnMe2);
        }
        // ID 483 is QuestOwnMe2.
        array485[num482] = TalkCondition.fncQuestOwnMe2;
        funcDelegate[] array486 = array;
        int num483 = 484;
        if (TalkCondition.fncQuestOwnMe3 == null)
        {
            TalkCondition.fncQuestOwnMe3 = new funcDelegate(TalkCondition.chkQuestOwnMe3);
        }
        // ID 484 is QuestOwnMe3.
        array486[num483] = TalkCondition.fncQuestOwnMe3;
        funcDelegate[] array487 = array;
        int num484 = 485;
        if (TalkCondition.fncQuestOwnYou2 == null)
        {
            TalkCondition.fncQuestOwnYou2 = new funcDelegate(TalkCondition.chkQuestOwnYou2);
        }
        // ID 485 is QuestOwnYou2.
        array487[num484] = TalkCondition.fncQuestOwnYou2;
        funcDelegate[] array488 = array;
        int num485 = 486;
        if (TalkCondition.fncQuestOwnYou3 == null)
        {
            TalkCondition.fncQuestOwnYou3 = new funcDelegate(TalkCondition.chkQuestOwnYou3);
        }
        // ID 486 is QuestOwnYou3.
        array488[num485] = TalkCondition.fncQuestOwnYou3;
        funcDelegate[] array489 = array;
        int num486 = 487;
        if (TalkCondition.fncNowBookQuest2 == null)
        {
            TalkCondition.fncNowBookQuest2 = new funcDelegate(TalkCondition.chkNowBookQuest2);
        }
        // ID 487 is NowBookQuest2. Here book comes before bar, as at 142 and 143.
        array489[num486] = TalkCondition.fncNowBookQuest2;
        funcDelegate[] array490 = array;
        int num487 = 488;
        if (TalkCondition.fncNowBookQuest3 == null)
        {
            TalkCondition.fncNowBookQuest3 = new funcDelegate(TalkCondition.chkNowBookQuest3);
        }
        // ID 488 is NowBookQuest3.
        array490[num487] = TalkCondition.fncNowBookQuest3;
        funcDelegate[] array491 = array;
        int num488 = 489;
        if (TalkCondition.fncNowBarQuest2 == null)
        {
            TalkCondition.fncNowBarQuest2 = new funcDelegate(TalkCondition.chkNowBarQuest2);
        }
        // ID 489 is NowBarQuest2.
        array491[num488] = TalkCondition.fncNowBarQuest2;
        funcDelegate[] array492 = array;
        int num489 = 490;
        if (TalkCondition.fncNowBarQuest3 == null)
        {
            TalkCondition.fncNowBarQuest3 = new funcDelegate(TalkCondition.chkNowBarQuest3);
        }
        // ID 490 is NowBarQuest3.
        array492[num489] = TalkCondition.fncNowBarQuest3;
        funcDelegate[] array493 = array;
        int num490 = 491;
        if (TalkCondition.fncActiveQuestNPC2 == null)
        {
            TalkCondition.fncActiveQuestNPC2 = new funcDelegate(TalkCondition.chkActiveQuestNPC2);
        }
        // ID 491 is ActiveQuestNPC2.
        array493[num490] = TalkCondition.fncActiveQuestNPC2;
        funcDelegate[] array494 = array;
        int num491 = 492;
        if (TalkCondition.fncActiveQuestNPC3 == null)
        {
            TalkCondition.fncActiveQuestNPC3 = new funcDelegate(TalkCondition.chkActiveQuestNPC3);
        }
        // ID 492 is ActiveQuestNPC3.
        array494[num491] = TalkCondition.fncActiveQuestNPC3;
        funcDelegate[] array495 = array;
        int num492 = 493;
        if (TalkCondition.fncMeNotPC == null)
        {
            TalkCondition.fncMeNotPC = new funcDelegate(TalkCondition.chkMeNotPC);
        }
        // ID 493 is MeNotPC.
        array495[num492] = TalkCondition.fncMeNotPC;
        funcDelegate[] array496 = array;
        int num493 = 494;
        if (TalkCondition.fncHandFaceChange == null)
        {
            TalkCondition.fncHandFaceChange = new funcDelegate(TalkCondition.chkHandFaceChange);
        }
        // ID 494 is HandFaceChange.
        array496[num493] = TalkCondition.fncHandFaceChange;
        funcDelegate[] array497 = array;
        int num494 = 495;
        if (TalkCondition.fncMeHandDeodorant == null)
        {
            TalkCondition.fncMeHandDeodorant = new funcDelegate(TalkCondition.chkMeHandDeodorant);
        }
        // ID 495 is MeHandDeodorant.
        array497[num494] = TalkCondition.fncMeHandDeodorant;
        funcDelegate[] array498 = array;
        int num495 = 496;
        if (TalkCondition.fncMeHandHip == null)
        {
            TalkCondition.fncMeHandHip = new funcDelegate(TalkCondition.chkMeHandHip);
        }
        // ID 496 is MeHandHip.
        array498[num495] = TalkCondition.fncMeHandHip;
        funcDelegate[] array499 = array;
        int num496 = 497;
        if (TalkCondition.fncYouEquipHip == null)
        {
            TalkCondition.fncYouEquipHip = new funcDelegate(TalkCondition.chkYouEquipHip);
        }
        // ID 497 is YouEquipHip. YouNotEquipHip is at 536.
        array499[num496] = TalkCondition.fncYouEquipHip;
        funcDelegate[] array500 = array;
        int num497 = 498;
        // IDs 498 to 510 are "arrived at date spot" checks, one per location. IDs 511 to 515
        // follow as "now at" checks.
        if (TalkCondition.fncArrivalDateFishing == null)
        {
            TalkCondition.fncArrivalDateFishing = new funcDelegate(TalkCondition.chkArrivalDateFishing);
        }
        // ID 498 is ArrivalDateFishing.
        array500[num497] = TalkCondition.fncArrivalDateFishing;
        funcDelegate[] array501 = array;
        int num498 = 499;
        if (TalkCondition.fncArrivalDatePlant == null)
        {
            TalkCondition.fncArrivalDatePlant = new funcDelegate(TalkCondition.chkArrivalDatePlant);
        }
        // ID 499 is ArrivalDatePlant. NowPlantArea is at 560.
        array501[num498] = TalkCondition.fncArrivalDatePlant;
        funcDelegate[] array502 = array;
        int num499 = 500;
        if (TalkCondition.fncArrivalDateMine == null)
        {
            TalkCondition.fncArrivalDateMine = new funcDelegate(TalkCondition.chkArrivalDateMine);
        }
        // ID 500 is ArrivalDateMine. NowMineArea is at 562.
        array502[num499] = TalkCondition.fncArrivalDateMine;
        funcDelegate[] array503 = array;
        int num500 = 501;
        if (TalkCondition.fncArrivalDateHerb == null)
        {
            TalkCondition.fncArrivalDateHerb = new funcDelegate(TalkCondition.chkArrivalDateHerb);
        }
        // ID 501 is ArrivalDateHerb. NowHerbArea is at 561.
        array503[num500] = TalkCondition.fncArrivalDateHerb;
        funcDelegate[] array504 = array;
        int num501 = 502;
        if (TalkCondition.fncArrivalDateLover == null)
        {
            TalkCondition.fncArrivalDateLover = new funcDelegate(TalkCondition.chkArrivalDateLover);
        }
        // ID 502 is ArrivalDateLover.
        array504[num501] = TalkCondition.fncArrivalDateLover;
        funcDelegate[] array505 = array;
        int num502 = 503;
        if (TalkCondition.fncArrivalDateFriend == null)
        {
            TalkCondition.fncArrivalDateFriend = new funcDelegate(TalkCondition.chkArrivalDateFriend);
        }
        // ID 503 is ArrivalDateFriend.
        array505[num502] = TalkCondition.fncArrivalDateFriend;
        funcDelegate[] array506 = array;
        int num503 = 504;
        if (TalkCondition.fncArrivalDateMaster == null)
        {
            TalkCondition.fncArrivalDateMaster = new funcDelegate(TalkCondition.chkArrivalDateMaster);
        }
        // ID 504 is ArrivalDateMaster.
        array506[num503] = TalkCondition.fncArrivalDateMaster;
        funcDelegate[] array507 = array;
        int num504 = 505;
        if (TalkCondition.fncArrivalDateSlave == null)
        {
            TalkCondition.fncArrivalDateSlave = new funcDelegate(TalkCondition.chkArrivalDateSlave);
        }
        // ID 505 is ArrivalDateSlave.
        array507[num504] = TalkCondition.fncArrivalDateSlave;
        funcDelegate[] array508 = array;
        int num505 = 506;
        if (TalkCondition.fncArrivalDateWaterfall == null)
        {
            TalkCondition.fncArrivalDateWaterfall = new funcDelegate(TalkCondition.chkArrivalDateWaterfall);
        }
        // ID 506 is ArrivalDateWaterfall. NowWaterfall is at 512.
        array508[num505] = TalkCondition.fncArrivalDateWaterfall;
        funcDelegate[] array509 = array;
        int num506 = 507;
        if (TalkCondition.fncArrivalDateBar == null)
        {
            TalkCondition.fncArrivalDateBar = new funcDelegate(TalkCondition.chkArrivalDateBar);
        }
        // ID 507 is ArrivalDateBar.
        array509[num506] = TalkCondition.fncArrivalDateBar;
        funcDelegate[] array510 = array;
        int num507 = 508;
        if (TalkCondition.fncArrivalDateRanch == null)
        {
            TalkCondition.fncArrivalDateRanch = new funcDelegate(TalkCondition.chkArrivalDateRanch);
        }
        // ID 508 is ArrivalDateRanch. NowRanch is at 511.
        array510[num507] = TalkCondition.fncArrivalDateRanch;
        funcDelegate[] array511 = array;
        int num508 = 509;
        if (TalkCondition.fncArrivalDateNiveRock == null)
        {
            TalkCondition.fncArrivalDateNiveRock = new funcDelegate(TalkCondition.chkArrivalDateNiveRock);
        }
        // ID 509 is ArrivalDateNiveRock. NowNiveRock is at 513.
        array511[num508] = TalkCondition.fncArrivalDateNiveRock;
        funcDelegate[] array512 = array;
        int num509 = 510;
        if (TalkCondition.fncArrivalDatePublicSpa == null)
        {
            TalkCondition.fncArrivalDatePublicSpa = new funcDelegate(TalkCondition.chkArrivalDatePublicSpa);
        }
        // ID 510 is ArrivalDatePublicSpa. The "now" spa check is at 514.
        array512[num509] = TalkCondition.fncArrivalDatePublicSpa;
        funcDelegate[] array513 = array;
        int num510 = 511;
        if (TalkCondition.fncNowRanch == null)
        {
            TalkCondition.fncNowRanch = new funcDelegate(TalkCondition.chkNowRanch);
        }
        // ID 511 is NowRanch.
        array513[num510] = TalkCondition.fncNowRanch;
        funcDelegate[] array514 = array;
        int num511 = 512;
        if (TalkCondition.fncNowWaterfall == null)
        {
            TalkCondition.fncNowWaterfall = new funcDelegate(TalkCondition.chkNowWaterfall);
        }
        // ID 512 is NowWaterfall.
        array514[num511] = TalkCondition.fncNowWaterfall;
        funcDelegate[] array515 = array;
        int num512 = 513;
        if (TalkCondition.fncNowNiveRock == null)
        {
            TalkCondition.fncNowNiveRock = new funcDelegate(TalkCondition.chkNowNiveRock);
        }
        // ID 513 is NowNiveRock.
        array515[num512] = TalkCondition.fncNowNiveRock;
        funcDelegate[] array516 = array;
        int num513 = 514;
        // The field here is named fncPublicSpa but is bound to chkNowPublicSpa. Look up the method
        // name, not the field name, when tracing what ID 514 checks.
        if (TalkCondition.fncPublicSpa == null)
        {
            TalkCondition.fncPublicSpa = new funcDelegate(TalkCondition.chkNowPublicSpa);
        }
        // ID 514 is the public-spa "now" check that pairs with the arrival check at 510.
        array516[num513] = TalkCondition.fncPublicSpa;
        funcDelegate[] array517 = array;
        int num514 = 515;
        // The field here is named fncLuckTower but is bound to chkArrivalDateLuckTower. Go by the
        // method when tracing ID 515.
        if (TalkCondition.fncLuckTower == null)
        {
            TalkCondition.fncLuckTower = new funcDelegate(TalkCondition.chkArrivalDateLuckTower);
        }
        // ID 515 is the last arrival check. It sits after the "now" run rather than among 498 to
        // 510.
        array517[num514] = TalkCondition.fncLuckTower;
        funcDelegate[] array518 = array;
        int num515 = 516;
        // IDs 516 to 519 test remaining life: over 6, and the range 2 to 6, for the speaker and
        // for the listener.
        if (TalkCondition.fncMyLifeOver6 == null)
        {
            TalkCondition.fncMyLifeOver6 = new funcDelegate(TalkCondition.chkMyLifeOver6);
        }
        // ID 516 is MyLifeOver6.
        array518[num515] = TalkCondition.fncMyLifeOver6;
        funcDelegate[] array519 = array;
        int num516 = 517;
        if (TalkCondition.fncYouLifeOver6 == null)
        {
            TalkCondition.fncYouLifeOver6 = new funcDelegate(TalkCondition.chkYouLifeOver6);
        }
        // ID 517 is YouLifeOver6.
        array519[num516] = TalkCondition.fncYouLifeOver6;
        funcDelegate[] array520 = array;
        int num517 = 518;
        if (TalkCondition.fncMyLifeRange2and6 == null)
        {
            TalkCondition.fncMyLifeRange2and6 = new funcDelegate(TalkCondition.chkMyLifeRange2and6);
        }
        // ID 518 is MyLifeRange2and6.
        array520[num517] = TalkCondition.fncMyLifeRange2and6;
        funcDelegate[] array521 = array;
        int num518 = 519;
        if (TalkCondition.fncYouLifeRange2and6 == null)
        {
            TalkCondition.fncYouLifeRange2and6 = new funcDelegate(TalkCondition.chkYouLifeRange2and6);
        }
        // ID 519 is YouLifeRange2and6.
        array521[num518] = TalkCondition.fncYouLifeRange2and6;
        funcDelegate[] array522 = array;
        int num519 = 520;
        // IDs 520 to 536 cover five equipment slots: costume, glass, shoulder, head and hip. The
        // order is "gave", then "not gave", then "speaker holds", then "listener does not wear".
        // The slot order is the same in each group.
        if (TalkCondition.fncGaveCostume == null)
        {
            TalkCondition.fncGaveCostume = new funcDelegate(TalkCondition.chkGaveCostume);
        }
        // ID 520 is GaveCostume. Each NotGave form is its Gave ID + 5; for example, 520 + 5 = 525.
        array522[num519] = TalkCondition.fncGaveCostume;
        funcDelegate[] array523 = array;
        int num520 = 521;
        if (TalkCondition.fncGaveGlass == null)
        {
            TalkCondition.fncGaveGlass = new funcDelegate(TalkCondition.chkGaveGlass);
        }
        // ID 521 is GaveGlass.
        array523[num520] = TalkCondition.fncGaveGlass;
        funcDelegate[] array524 = array;
        int num521 = 522;
        if (TalkCondition.fncGaveShoulder == null)
        {
            TalkCondition.fncGaveShoulder = new funcDelegate(TalkCondition.chkGaveShoulder);
        }
        // ID 522 is GaveShoulder.
        array524[num521] = TalkCondition.fncGaveShoulder;
        funcDelegate[] array525 = array;
        int num522 = 523;
        if (TalkCondition.fncGaveHead == null)
        {
            TalkCondition.fncGaveHead = new funcDelegate(TalkCondition.chkGaveHead);
        }
        // ID 523 is GaveHead.
        array525[num522] = TalkCondition.fncGaveHead;
        funcDelegate[] array526 = array;
        int num523 = 524;
        if (TalkCondition.fncGaveHip == null)
        {
            TalkCondition.fncGaveHip = new funcDelegate(TalkCondition.chkGaveHip);
        }
        // ID 524 is GaveHip.
        array526[num523] = TalkCondition.fncGaveHip;
        funcDelegate[] array527 = array;
        int num524 = 525;
        if (TalkCondition.fncNotGaveCostume == null)
        {
            TalkCondition.fncNotGaveCostume = new funcDelegate(TalkCondition.chkNotGaveCostume);
        }
        // ID 525 is NotGaveCostume: 520 + 5.
        array527[num524] = TalkCondition.fncNotGaveCostume;
        funcDelegate[] array528 = array;
        int num525 = 526;
        if (TalkCondition.fncNotGaveGlass == null)
        {
            TalkCondition.fncNotGaveGlass = new funcDelegate(TalkCondition.chkNotGaveGlass);
        }
        // ID 526 is NotGaveGlass: 521 + 5.
        array528[num525] = TalkCondition.fncNotGaveGlass;
        funcDelegate[] array529 = array;
        int num526 = 527;
        if (TalkCondition.fncNotGaveShoulder == null)
        {
            TalkCondition.fncNotGaveShoulder = new funcDelegate(TalkCondition.chkNotGaveShoulder);
        }
        // ID 527 is NotGaveShoulder: 522 + 5.
        array529[num526] = TalkCondition.fncNotGaveShoulder;
        funcDelegate[] array530 = array;
        int num527 = 528;
        if (TalkCondition.fncNotGaveHead == null)
        {
            TalkCondition.fncNotGaveHead = new funcDelegate(TalkCondition.chkNotGaveHead);
        }
        // ID 528 is NotGaveHead: 523 + 5.
        array530[num527] = TalkCondition.fncNotGaveHead;
        funcDelegate[] array531 = array;
        int num528 = 529;
        if (TalkCondition.fncNotGaveHip == null)
        {
            TalkCondition.fncNotGaveHip = new funcDelegate(TalkCondition.chkNotGaveHip);
        }
        // ID 529 is NotGaveHip: 524 + 5.
        array531[num528] = TalkCondition.fncNotGaveHip;
        funcDelegate[] array532 = array;
        int num529 = 530;
        if (TalkCondition.fncMeHandGlass == null)
        {
            TalkCondition.fncMeHandGlass = new funcDelegate(TalkCondition.chkMeHandGlass);
        }
        // ID 530 is MeHandGlass. Only glass and shoulder have "speaker holds" entries in this run;
        // the others are at 122 (costume), 472 (head) and 496 (hip).
        array532[num529] = TalkCondition.fncMeHandGlass;
        funcDelegate[] array533 = array;
        int num530 = 531;
        if (TalkCondition.fncMeHandShoulder == null)
        {
            TalkCondition.fncMeHandShoulder = new funcDelegate(TalkCondition.chkMeHandShoulder);
        }
        // ID 531 is MeHandShoulder.
        array533[num530] = TalkCondition.fncMeHandShoulder;
        funcDelegate[] array534 = array;
        int num531 = 532;
        if (TalkCondition.fncYouNotEquipCostume == null)
        {
            TalkCondition.fncYouNotEquipCostume = new funcDelegate(TalkCondition.chkYouNotEquipCostume);
        }
        // ID 532 is YouNotEquipCostume, the negated name of 124.
        array534[num531] = TalkCondition.fncYouNotEquipCostume;
        funcDelegate[] array535 = array;
        int num532 = 533;
        if (TalkCondition.fncYouNotEquipGlass == null)
        {
            TalkCondition.fncYouNotEquipGlass = new funcDelegate(TalkCondition.chkYouNotEquipGlass);
        }
        // ID 533 is YouNotEquipGlass, of 125.
        array535[num532] = TalkCondition.fncYouNotEquipGlass;
        funcDelegate[] array536 = array;
        int num533 = 534;
        if (TalkCondition.fncYouNotEquipShoulder == null)
        {
            TalkCondition.fncYouNotEquipShoulder = new funcDelegate(TalkCondition.chkYouNotEquipShoulder);
        }
        // ID 534 is YouNotEquipShoulder, of 157.
        array536[num533] = TalkCondition.fncYouNotEquipShoulder;
        funcDelegate[] array537 = array;
        int num534 = 535;
        if (TalkCondition.fncYouNotEquipHead == null)
        {
            TalkCondition.fncYouNotEquipHead = new funcDelegate(TalkCondition.chkYouNotEquipHead);
        }
        // ID 535 is YouNotEquipHead, of 473.
        array537[num534] = TalkCondition.fncYouNotEquipHead;
        funcDelegate[] array538 = array;
        int num535 = 536;
        if (TalkCondition.fncYouNotEquipHip == null)
        {
            TalkCondition.fncYouNotEquipHip = new funcDelegate(TalkCondition.chkYouNotEquipHip);
        }
        // ID 536 is YouNotEquipHip, of 497.
        array538[num535] = TalkCondition.fncYouNotEquipHip;
        funcDelegate[] array539 = array;
        int num536 = 537;
        if (TalkCondition.fncNotMyHandPerfume == null)
        {
            TalkCondition.fncNotMyHandPerfume = new funcDelegate(TalkCondition.chkNotMyHandPerfume);
        }
        // ID 537 is NotMyHandPerfume, of 121.
        array539[num536] = TalkCondition.fncNotMyHandPerfume;
        funcDelegate[] array540 = array;
        int num537 = 538;
        // The field is spelled fncNwBarQuest4, while the method is chkNewBarQuest4. Use the field
        // name as it is spelled.
        if (TalkCondition.fncNwBarQuest4 == null)
        {
            TalkCondition.fncNwBarQuest4 = new funcDelegate(TalkCondition.chkNewBarQuest4);
        }
        // ID 538. Slot 4 keeps the 479 run's order for new quests (bar, then book) and the 142
        // order for current quests (book, then bar).
        array540[num537] = TalkCondition.fncNwBarQuest4;
        funcDelegate[] array541 = array;
        int num538 = 539;
        if (TalkCondition.fncNewBookQuest4 == null)
        {
            TalkCondition.fncNewBookQuest4 = new funcDelegate(TalkCondition.chkNewBookQuest4);
        }
        // ID 539 is NewBookQuest4.
        array541[num538] = TalkCondition.fncNewBookQuest4;
        funcDelegate[] array542 = array;
        int num539 = 540;
        if (TalkCondition.fncNowBookQuest4 == null)
        {
            TalkCondition.fncNowBookQuest4 = new funcDelegate(TalkCondition.chkNowBookQuest4);
        }
        // ID 540 is NowBookQuest4.
        array542[num539] = TalkCondition.fncNowBookQuest4;
        funcDelegate[] array543 = array;
        int num540 = 541;
        if (TalkCondition.fncNowBarQuest4 == null)
        {
            TalkCondition.fncNowBarQuest4 = new funcDelegate(TalkCondition.chkNowBarQuest4);
        }
        // ID 541 is NowBarQuest4.
        array543[num540] = TalkCondition.fncNowBarQuest4;
        funcDelegate[] array544 = array;
        int num541 = 542;
        if (TalkCondition.fncYouNotBornToday == null)
        {
            TalkCondition.fncYouNotBornToday = new funcDelegate(TalkCondition.chkYouNotBornToday);
        }
        // ID 542 is YouNotBornToday, the negated form of 380.
        array544[num541] = TalkCondition.fncYouNotBornToday;
        funcDelegate[] array545 = array;
        int num542 = 543;
        if (TalkCondition.fncYouNotKitokuToday == null)
        {
            TalkCondition.fncYouNotKitokuToday = new funcDelegate(TalkCondition.chkYouNotKitokuToday);
        }
        // ID 543 is YouNotKitokuToday, of 381.
        array545[num542] = TalkCondition.fncYouNotKitokuToday;
        funcDelegate[] array546 = array;
        int num543 = 544;
        if (TalkCondition.fncMeNotBornToday == null)
        {
            TalkCondition.fncMeNotBornToday = new funcDelegate(TalkCondition.chkMeNotBornToday);
        }
        // ID 544 is MeNotBornToday, of 378.
        array546[num543] = TalkCondition.fncMeNotBornToday;
        funcDelegate[] array547 = array;
        int num544 = 545;
        if (TalkCondition.fncMeNotKitokuToday == null)
        {
            TalkCondition.fncMeNotKitokuToday = new funcDelegate(TalkCondition.chkMeNotKitokuToday);
        }
        // ID 545 is MeNotKitokuToday, of 379.
        array547[num544] = TalkCondition.fncMeNotKitokuToday;
        funcDelegate[] array548 = array;
        int num545 = 546;
        // IDs 546 to 555 test carried food and lunch: any, none, then numbered variants 1 to 3.
        if (TalkCondition.fncMeHaveFood == null)
        {
            TalkCondition.fncMeHaveFood = new funcDelegate(TalkCondition.chkMeHaveFood);
        }
        // ID 546 is MeHaveFood, with its Not form at 547.
        array548[num545] = TalkCondition.fncMeHaveFood;
        funcDelegate[] array549 = array;
        int num546 = 547;
        if (TalkCondition.fncMeNotHaveFood == null)
        {
            TalkCondition.fncMeNotHaveFood = new funcDelegate(TalkCondition.chkMeNotHaveFood);
        }
        // ID 547 is MeNotHaveFood.
        array549[num546] = TalkCondition.fncMeNotHaveFood;
        funcDelegate[] array550 = array;
        int num547 = 548;
        if (TalkCondition.fncMeHaveLunch == null)
        {
            TalkCondition.fncMeHaveLunch = new funcDelegate(TalkCondition.chkMeHaveLunch);
        }
        // ID 548 is MeHaveLunch, with its Not form at 549.
        array550[num547] = TalkCondition.fncMeHaveLunch;
        funcDelegate[] array551 = array;
        int num548 = 549;
        if (TalkCondition.fncMeNotHaveLunch == null)
        {
            TalkCondition.fncMeNotHaveLunch = new funcDelegate(TalkCondition.chkMeNotHaveLunch);
        }
        // ID 549 is MeNotHaveLunch.
        array551[num548] = TalkCondition.fncMeNotHaveLunch;
        funcDelegate[] array552 = array;
        int num549 = 550;
        if (TalkCondition.fncMeHaveFood1 == null)
        {
            TalkCondition.fncMeHaveFood1 = new funcDelegate(TalkCondition.chkMeHaveFood1);
        }
        // ID 550. Numbered food n sits at 549 + n, so food 3 is at 552.
        array552[num549] = TalkCondition.fncMeHaveFood1;
        funcDelegate[] array553 = array;
        int num550 = 551;
        if (TalkCondition.fncMeHaveFood2 == null)
        {
            TalkCondition.fncMeHaveFood2 = new funcDelegate(TalkCondition.chkMeHaveFood2);
        }
        // ID 551 is food 2.
        array553[num550] = TalkCondition.fncMeHaveFood2;
        funcDelegate[] array554 = array;
        int num551 = 552;
        if (TalkCondition.fncMeHaveFood3 == null)
        {
            TalkCondition.fncMeHaveFood3 = new funcDelegate(TalkCondition.chkMeHaveFood3);
        }
        // ID 552 is food 3.
        array554[num551] = TalkCondition.fncMeHaveFood3;
        funcDelegate[] array555 = array;
        int num552 = 553;
        if (TalkCondition.fncMeHaveLunch1 == null)
        {
            TalkCondition.fncMeHaveLunch1 = new funcDelegate(TalkCondition.chkMeHaveLunch1);
        }
        // ID 553. Numbered lunch n sits at 552 + n.
        array555[num552] = TalkCondition.fncMeHaveLunch1;
        funcDelegate[] array556 = array;
        int num553 = 554;
        if (TalkCondition.fncMeHaveLunch2 == null)
        {
            TalkCondition.fncMeHaveLunch2 = new funcDelegate(TalkCondition.chkMeHaveLunch2);
        }
        // ID 554 is lunch 2.
        array556[num553] = TalkCondition.fncMeHaveLunch2;
        funcDelegate[] array557 = array;
        int num554 = 555;
        if (TalkCondition.fncMeHaveLunch3 == null)
        {
            TalkCondition.fncMeHaveLunch3 = new funcDelegate(TalkCondition.chkMeHaveLunch3);
        }
        // ID 555 is lunch 3.
        array557[num554] = TalkCondition.fncMeHaveLunch3;
        funcDelegate[] array558 = array;
        int num555 = 556;
        // From ID 556 on, the bound method names drop the "chk" prefix, for example
        // notTalkCheck304 and nowPlantArea. The digits in the notTalkCheck names refer to
        // condition IDs 304, 305, 308 and 309.
        if (TalkCondition.fncNotTalkCheck304 == null)
        {
            TalkCondition.fncNotTalkCheck304 = new funcDelegate(TalkCondition.notTalkCheck304);
        }
        // ID 556. The ID it names, 304, holds MeStrikerLeadChild.
        array558[num555] = TalkCondition.fncNotTalkCheck304;
        funcDelegate[] array559 = array;
        int num556 = 557;
        if (TalkCondition.fncNotTalkCheck305 == null)
        {
            TalkCondition.fncNotTalkCheck305 = new funcDelegate(TalkCondition.notTalkCheck305);
        }
        // ID 557. ID 305 holds YouStrikerLeadChild.
        array559[num556] = TalkCondition.fncNotTalkCheck305;
        funcDelegate[] array560 = array;
        int num557 = 558;
        if (TalkCondition.fncNotTalkCheck308 == null)
        {
            TalkCondition.fncNotTalkCheck308 = new funcDelegate(TalkCondition.notTalkCheck308);
        }
        // ID 558. ID 308 holds MeTopKnight.
        array560[num557] = TalkCondition.fncNotTalkCheck308;
        funcDelegate[] array561 = array;
        int num558 = 559;
        if (TalkCondition.fncNotTalkCheck309 == null)
        {
            TalkCondition.fncNotTalkCheck309 = new funcDelegate(TalkCondition.notTalkCheck309);
        }
        // ID 559. ID 309 holds YouTopKnight.
        array561[num558] = TalkCondition.fncNotTalkCheck309;
        funcDelegate[] array562 = array;
        int num559 = 560;
        if (TalkCondition.fncNowPlantArea == null)
        {
            TalkCondition.fncNowPlantArea = new funcDelegate(TalkCondition.nowPlantArea);
        }
        // ID 560 is NowPlantArea, the counterpart of the arrival check at 499.
        array562[num559] = TalkCondition.fncNowPlantArea;
        funcDelegate[] array563 = array;
        int num560 = 561;
        if (TalkCondition.fncNowHerbArea == null)
        {
            TalkCondition.fncNowHerbArea = new funcDelegate(TalkCondition.nowHerbArea);
        }
        // ID 561 is NowHerbArea, the counterpart of 501.
        array563[num560] = TalkCondition.fncNowHerbArea;
        funcDelegate[] array564 = array;
        int num561 = 562;
        if (TalkCondition.fncNowMineArea == null)
        {
            TalkCondition.fncNowMineArea = new funcDelegate(TalkCondition.nowMineArea);
        }
        // ID 562 is NowMineArea, the counterpart of 500.
        array564[num561] = TalkCondition.fncNowMineArea;
        funcDelegate[] array565 = array;
        int num562 = 563;
        if (TalkCondition.fncNowArenaArena == null)
        {
            TalkCondition.fncNowArenaArena = new funcDelegate(TalkCondition.nowArenaArena);
        }
        // ID 563 is NowArenaArena. The arena arrival checks are at 228 and 229.
        array565[num562] = TalkCondition.fncNowArenaArena;
        funcDelegate[] array566 = array;
        int num563 = 564;
        // IDs 564 to 568 test the sweets bag: has, has not, then sweets 1 to 3.
        if (TalkCondition.fncHaveSweetsBag == null)
        {
            TalkCondition.fncHaveSweetsBag = new funcDelegate(TalkCondition.haveSweetsBag);
        }
        // ID 564 is HaveSweetsBag, with its Not form at 565.
        array566[num563] = TalkCondition.fncHaveSweetsBag;
        funcDelegate[] array567 = array;
        int num564 = 565;
        if (TalkCondition.fncNotHaveSweetsBag == null)
        {
            TalkCondition.fncNotHaveSweetsBag = new funcDelegate(TalkCondition.notHaveSweetsBag);
        }
        // ID 565 is NotHaveSweetsBag.
        array567[num564] = TalkCondition.fncNotHaveSweetsBag;
        funcDelegate[] array568 = array;
        int num565 = 566;
        if (TalkCondition.fncHaveSweets1 == null)
        {
            TalkCondition.fncHaveSweets1 = new funcDelegate(TalkCondition.haveSweets1);
        }
        // ID 566. Sweets n sits at 565 + n.
        array568[num565] = TalkCondition.fncHaveSweets1;
        funcDelegate[] array569 = array;
        int num566 = 567;
        if (TalkCondition.fncHaveSweets2 == null)
        {
            TalkCondition.fncHaveSweets2 = new funcDelegate(TalkCondition.haveSweets2);
        }
        // ID 567 is sweets 2.
        array569[num566] = TalkCondition.fncHaveSweets2;
        funcDelegate[] array570 = array;
        int num567 = 568;
        if (TalkCondition.fncHaveSweets3 == null)
        {
            TalkCondition.fncHaveSweets3 = new funcDelegate(TalkCondition.haveSweets3);
        }
        // ID 568 is sweets 3.
        array570[num567] = TalkCondition.fncHaveSweets3;
        funcDelegate[] array571 = array;
        int num568 = 569;
        if (TalkCondition.fncMyHungry2up == null)
        {
            TalkCondition.fncMyHungry2up = new funcDelegate(TalkCondition.chkMyHungry2up);
        }
        // ID 569 goes back to a chk-prefixed method, between the unprefixed runs at 556 to 568 and
        // at 570 to 571.
        array571[num568] = TalkCondition.fncMyHungry2up;
        funcDelegate[] array572 = array;
        int num569 = 570;
        if (TalkCondition.fncnotMeHandHighQuality == null)
        {
            TalkCondition.fncnotMeHandHighQuality = new funcDelegate(TalkCondition.notMeHandHighQuality);
        }
        // ID 570 carries the negated name of 453.
        array572[num569] = TalkCondition.fncnotMeHandHighQuality;
        funcDelegate[] array573 = array;
        int num570 = 571;
        if (TalkCondition.fncnotYouHandHighQuality == null)
        {
            TalkCondition.fncnotYouHandHighQuality = new funcDelegate(TalkCondition.notYouHandHighQuality);
        }
        // ID 571 carries the negated name of 454 and is the highest ID. Any ID of 572 or more
        // falls outside the array.
        array573[num570] = TalkCondition.fncnotYouHandHighQuality;
        // The table is published only after every slot is assigned. Readers of funcTables never
        // see a partly built table, because the static constructor finishes before any static
        // member is used.
        TalkCondition.funcTables = array;
        // The areas counted as temple zones. Checks that test "in the temple" can match against
        // this list. Adding an area here widens every such check at once.
        TalkCondition.zone_temples = new AreaName[]
        {
            AreaName.area_shrine,
            AreaName.area_altar,
            AreaName.area_catacombe,
            AreaName.area_garden_p
        };
        // Battle day numbers: 15 values in five runs of three consecutive days, with one day
        // skipped between runs (4-6, 8-10, 12-14, 16-18, 20-22). The list is in ascending order.
        TalkCondition.battleDays = new int[]
        {
            4,
            5,
            6,
            8,
            9,
            10,
            12,
            13,
            14,
            16,
            17,
            18,
            20,
            21,
            22
        };
    }
}
