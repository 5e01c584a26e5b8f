public partial class TalkCondition
{
    /// <summary>
    /// Delegate caches the static constructor (TalkCondition.Table.cs) fills, one per condition slot, in slot order.
    /// </summary>
    private static funcDelegate fncTrue, fncSpkFemale, fncSpkMale, fncLsnFemale, fncLsnMale, fncOtherSex, fncSimpleLover, fncNewLover, fncDontLike, fncFriend;
    /// <summary>
    /// Each row declares ten fields in table order, so a field's condition ID is ten times its row
    /// offset from the first row plus its column. This row is IDs 10 (fncDisagreeable) to 19
    /// (fncHusband). Keep new fields in that order so the mapping holds.
    /// </summary>
    private static funcDelegate fncDisagreeable, fncGoodFriend, fncRival, fncBestFriend, fncFreshLover, fncHandLover, fncKissLover, fncOldLover, fncFiance, fncHusband;
    /// <summary>
    /// IDs 20 to 29: fncLover15 at 20, then the Rev fields from 21 (fncRevDontLike) to 29
    /// (fncRevKissLover).
    /// </summary>
    private static funcDelegate fncLover15, fncRevDontLike, fncRevFriend, fncRevDisagreeable, fncRevGoodFriend, fncRevRival, fncRevBestFriend, fncRevFreshLover, fncRevHandLover, fncRevKissLover;
    /// <summary>
    /// IDs 30 to 39. fncVeryHate here fills 32, the slot whose index is read from bitFlag rather
    /// than written as a literal.
    /// </summary>
    private static funcDelegate fncRevOldLover, fncVeryLike, fncVeryHate, fncDateTomorrowOK, fncDateTomorrowNO, fncDateTodayDate, fncDateYou, fncNotDateYou, fncDateWaitArea, fncNotDateWaitArea;
    /// <summary>
    /// IDs 40 to 49, from fncArrivalDateSpot to fncMyHome. fncMikoMaSlave at 48 is spelled as it
    /// stands in the table.
    /// </summary>
    private static funcDelegate fncArrivalDateSpot, fncYouPriestMasterCandidate, fncYouMikoMasterCandidate, fncYouPriestSlaveCandidate, fncYouMikoSlaveCandidate, fncPriestMaster, fncMikoMaster, fncPriestSlave, fncMikoMaSlave, fncMyHome;
    /// <summary>
    /// IDs 50 (fncYouMaternity) to 59 (fncAreaFishing), mostly matched Me/You fields.
    /// </summary>
    private static funcDelegate fncYouMaternity, fncMeMaternity, fncNotAllMaternity, fncMeMarriaged, fncYouMarriaged, fncMeSingle, fncYouSingle, fncMePC, fncYouPC, fncAreaFishing;
    /// <summary>
    /// IDs 60 to 69. fncAreaHomeTown fills 60 through the GoldTraining index, and the rest are
    /// filled through literals.
    /// </summary>
    private static funcDelegate fncAreaHomeTown, fncAreaShopStreat, fncAreaTemple, fncAreaFarm, fncYouFighter, fncYouTemple, fncYouKnight, fncYouStriker, fncYouGunner, fncYouFarm;
    /// <summary>
    /// IDs 70 (fncYouTraveler) to 79 (fncYouChangeBeard).
    /// </summary>
    private static funcDelegate fncYouTraveler, fncYouKing, fncYouBar, fncYouBook, fncMeTraveler, fncYouLabel, fncYouChangeStyle, fncYouChangeColor, fncYouChangeCostume, fncYouChangeBeard;
    /// <summary>
    /// IDs 80 (fncYouChangeAccessory) to 89 (fncAfterBattle).
    /// </summary>
    private static funcDelegate fncYouChangeAccessory, fncYouEquipRareWeapon, fncYouEquipRareCostume, fncYouWinBattle, fncYouLoseBattle, fncMeWinBattle, fncMeLoseBattle, fncYouTodayEnemy, fncBeforeBattle, fncAfterBattle;
    /// <summary>
    /// IDs 90 to 99. fncYoubaby at 96 keeps its lower-case b, and the three Star days end the row.
    /// </summary>
    private static funcDelegate fncYouAdult, fncMeAdult, fncYouChild, fncMeChild, fncYouStudent, fncMeStudent, fncYoubaby, fncDayStar19, fncDayStar20, fncDayStar21;
    /// <summary>
    /// IDs 100 to 109, all calendar fields: Festival, NewYear, Wheat and the first Fruit day.
    /// </summary>
    private static funcDelegate fncDayFestival07, fncDayFestival08, fncDayFestival09, fncDayNewYear30, fncDayNewYear01, fncDayNewYear02, fncDayWheat04, fncDayWheat05, fncDayWheat06, fncDayFruit21;
    /// <summary>
    /// IDs 110 to 119, from fncDayFruit22 to fncYouHandItem.
    /// </summary>
    private static funcDelegate fncDayFruit22, fncDayFruit23, fncDayBeforeEnacon, fncDayAfterEnacon, fncYouKnown, fncMeKnown, fncErrorKingMarry, fncErrorKnightMarry, fncEnableMarry, fncYouHandItem;
    /// <summary>
    /// IDs 120 to 129. fncMeHandBento fills 120 through the GoldArena index.
    /// </summary>
    private static funcDelegate fncMeHandBento, fncMeHandPerfume, fncMeHandCostume, fncMeHandAccessory, fncYouEquipCostume, fncYouEquipGlass, fncMeHandHairColor, fncMeHandHairStyle, fncMeHandFood, fncMeHandCook;
    /// <summary>
    /// IDs 130 (fncMeHandAmulet) to 139 (fncCanJoinDungeon).
    /// </summary>
    private static funcDelegate fncMeHandAmulet, fncMeHandRing, fncYouNearFriend, fncYouOverFriend, fncAreaDungeon, fncBeforeDungeon, fncAfterDungeon, fncYouMyBaby, fncYouJoinDungeon, fncCanJoinDungeon;
    /// <summary>
    /// IDs 140 to 149. The first four are the slot-1 quest fields.
    /// </summary>
    private static funcDelegate fncNewBookQuest, fncNewBarQuest, fncNowBookQuest, fncNowBarQuest, fncAfterDate, fncMeEngaged, fncEqualSex, fncMeElite, fncYouChildMeParent, fncMeHandMild;
    /// <summary>
    /// IDs 150 to 159. fncokLoveNextStep (151) and fncerrLoveNextStep (158) start lower-case, while
    /// their bound methods start with chkOk and chkErr.
    /// </summary>
    private static funcDelegate fncMeHandToy, fncokLoveNextStep, fncOkMinusNextStep, fncYouLover1_4, fncOyako, fncMyHandFlower, fncNoTodayDate, fncYouEquipShoulder, fncerrLoveNextStep, fncListenerHome;
    /// <summary>
    /// IDs 160 (fncListenerImu) to 169 (fncNoReportPregnancy).
    /// </summary>
    private static funcDelegate fncListenerImu, fncSpeakerImu, fncListenerLada, fncSpeakerLada, fncHandStarDayMask, fncYouEquipFaceMask, fncYouParentMeChild, fncSpeakPregnancyAfter, fncYouPregnancyAfter, fncNoReportPregnancy;
    /// <summary>
    /// IDs 170 to 179, from fncMyBornLeft5day to fncAfterInori.
    /// </summary>
    private static funcDelegate fncMyBornLeft5day, fncYouBornLeft5day, fncNoReportBorn5day, fncMyKitokuLeft5day, fncYouKitokuLeft5day, fncNoReportKitoku, fncYouIzoku, fncYouOverGoodFriend, fncBeforeInori, fncAfterInori;
    /// <summary>
    /// IDs 180 (fncNoOutAccessory) to 189 (fncFixedDungeon). The Graduarion spelling is part of two
    /// of these names.
    /// </summary>
    private static funcDelegate fncNoOutAccessory, fncMyAdmission, fncYouAdmission, fncMyGraduarion, fncYouGraduarion, fncStrikerMaster, fncStrikerChild, fncNotMarStriker, fncTodayFighter, fncFixedDungeon;
    /// <summary>
    /// IDs 190 to 199. fncListenDungen at 190 is spelled as it stands.
    /// </summary>
    private static funcDelegate fncListenDungen, fncTravelOrChild, fncNotMarriageJob, fncYouHungry7, fncMyHungry7, fncMyHungry15, fncMyHungry14, fncYouHappy100, fncYouUnhappy100, fncMyHappy100;
    /// <summary>
    /// IDs 200 (fncMyUnHappy100) to 209 (fncSpkPeople).
    /// </summary>
    private static funcDelegate fncMyUnHappy100, fncYouSlaveTemple, fncMySlaveTemple, fncYouFreeTemple, fncMyAtriumGarden, fncYouLover1_3, fncYouHaveFishMaster, fncSpkHandRenameItem, fncLsnHaveRenameItem, fncSpkPeople;
    /// <summary>
    /// IDs 210 to 219: the travel-gift fields, fncFreeTraveler, and two date-time fields.
    /// </summary>
    private static funcDelegate fncSpkHaveTravelGift1, fncSpkHaveTravelGift2, fncSpkHaveTravelGift3, fncSpkSaleTravelGiftH, fncSpkSaleTravelGiftR, fncSpkSaleTravelGiftL, fncSpkBuyTravelGift, fncFreeTraveler, fncAfternoonDateTime, fncDateTimeNG;
    /// <summary>
    /// IDs 220 to 229. fncWarrirNotWarrior2 (223) and fncGolcLow300 (227) keep their spellings.
    /// </summary>
    private static funcDelegate fncFreeDateTimeOK, fncNotBattleToday, fncWarrior2, fncWarrirNotWarrior2, fncGoldOver500, fncGoldLow500, fncGoldOver300, fncGolcLow300, fncArrivedArena1, fncArrivedArena3;
    /// <summary>
    /// IDs 230 (fncIntroduce1st) to 239 (fncYouFriendFam).
    /// </summary>
    private static funcDelegate fncIntroduce1st, fncIntroduce2nd, fncYouPeople, fncYouHuman, fncYouNotBaby, fncTimeMorningA, fncYouNotNearBlood3, fncYouBestFriendFam, fncYouGoodFriendFam, fncYouFriendFam;
    /// <summary>
    /// IDs 240 (fncYouDungeonMate) to 249 (fncSpeakStrikerSlave).
    /// </summary>
    private static funcDelegate fncYouDungeonMate, fncOkEquipYouHandMe, fncSpeakOverOldman, fncListenOverOldman, fncSpeakAdult, fncListenAdult, fncFamily, fncSpeakStrikerMaster, fncListenStrikerMaster, fncSpeakStrikerSlave;
    /// <summary>
    /// IDs 250 to 259. The PairOption fields begin at 257.
    /// </summary>
    private static funcDelegate fncListenStrikerSlave, fncListenDiligencePos, fncListenDiligenceNeg, fncSpkEmptyDungeon, fncIntroduce1, fncIntroduce2, fncIntroduce3, fncPairOption12, fncNotPairOption12, fncPairOption13;
    /// <summary>
    /// IDs 260 to 269, from fncNotPairOption13 to fncYouFight.
    /// </summary>
    private static funcDelegate fncNotPairOption13, fncPairOption15, fncNotPairOption15, fncPlaceBar, fncPlaceLuckTower, fncNotYouHome, fncPairOption05, fncNotPairOption05, fncMyFight, fncYouFight;
    /// <summary>
    /// IDs 270 (fncGoHomeTogether) to 279 (fncEmptyPeople).
    /// </summary>
    private static funcDelegate fncGoHomeTogether, fncNotYouPurposeNow, fncOkMeByeByeLover, fncNotElite, fncYouHaveLover, fncYouNotHaveLover, fncMeEndLove, fncMeNotEndLove, fncAllNPC, fncEmptyPeople;
    /// <summary>
    /// IDs 280 to 289. The "not in" place fields start at 287.
    /// </summary>
    private static funcDelegate fncEnableAutoMove, fncNotKitoku5, fncMeOutAccessory, fncMeFatigueOver50, fncMeFatigueLow, fncPairAdultPeople, fncYouNotTraveler, fncMeNotInBar, fncMeNotInHappyTower, fncMeNotInAtriumGarden;
    /// <summary>
    /// IDs 290 to 299. fncViewTravelSholder (298) keeps its spelling.
    /// </summary>
    private static funcDelegate fncMeNotInTemple, fncMeNotInArena1, fncMeNotInArena3, fncMeNotInRanch, fncMeNotInWaterFall, fncMeNotInNiveRock, fncMeNotInThermae, fncViewTempleGlass, fncViewTravelSholder, fncNotExploreDungeon;
    /// <summary>
    /// IDs 300 to 309, Me/You pairs throughout. IDs 304, 305, 308 and 309 are the ones the
    /// notTalkCheck fields name.
    /// </summary>
    private static funcDelegate fncMeRoyal, fncYouRoyal, fncMeKingOrPrince, fncYouKingOrPrince, fncMeStrikerLeadChild, fncYouStrikerLeadChild, fncMeTopGunner, fncYouTopGunner, fncMeTopKnight, fncYouTopKnight;
    /// <summary>
    /// IDs 310 (fncMeFirst) to 319 (fncYouBadSmell).
    /// </summary>
    private static funcDelegate fncMeFirst, fncYouFirst, fncMeGunner, fncMeKnight, fncMorningAfternoon1, fncEndEffect52, fncSpkStriker, fncCoupleKiss, fncNotCoupleKiss, fncYouBadSmell;
    /// <summary>
    /// IDs 320 to 329. fncMeChildDate and fncYouChildDate at 326 and 327 are the IDs named by
    /// fncMorning1st326_327.
    /// </summary>
    private static funcDelegate fncCoupleLeft2Life, fncMeHandGift, fncMeNewPeople, fncDateOpt6, fncNotDateOpt6, fncNotDatePromiss, fncMeChildDate, fncYouChildDate, fncMeStudentMorning, fncYouStudentMorning;
    /// <summary>
    /// IDs 330 (fncMeStudentDay1st) to 339 (fncQuestOwnMe).
    /// </summary>
    private static funcDelegate fncMeStudentDay1st, fncYouStudentDay1st, fncTimeOnlyMorning, fncMeLoverAndFamily, fncMeMasterTemple, fncYouMasterTemple, fncYouNotEquipFaceMask, fncMeStanding, fncYouOthers, fncQuestOwnMe;
    /// <summary>
    /// IDs 340 to 349, including the four time-of-day fields at 344 to 347.
    /// </summary>
    private static funcDelegate fncQuestOwnYou, fncActiveQuestNPC, fncOutside, fncInside, fncTimeEveningNight, fncDayTime, fncTimeNight, fncTimeAfternoon, fncYouHappyM115, fncMeManpuku8over;
    /// <summary>
    /// IDs 350 (fncMeManpuku8lower) to 359 (fncDayGamble22_29).
    /// </summary>
    private static funcDelegate fncMeManpuku8lower, fncMeNPC, fncYouHungry2Upper, fncThisWhiteYear, fncThisNormalYear, fncYouNPC, fncLowImpress, fncHandWelcome, fncDayGamble1_4, fncDayGamble22_29;
    /// <summary>
    /// IDs 360 to 369. fncNot364 at 365 refers by name to fncMorning1st326_327 just before it.
    /// </summary>
    private static funcDelegate fncYouHappyLow115, fncMeNotTraveler, fncYouNotLover, fncStudentOr, fncMorning1st326_327, fncNot364, fncNotYouTodayEnemy, fncYouStanding, fncMeSitting, fncYouSitting;
    /// <summary>
    /// IDs 370 to 379: the rest of the posture fields, then the speaker's born and kitoku fields.
    /// </summary>
    private static funcDelegate fncMeSleeping, fncYouSleeping, fncNotMeStanding, fncNotYouStanding, fncNotMeSitting, fncNotYouSitting, fncNotMeSleeping, fncNotYouSleeping, fncMeBoneToday, fncMeKitokuToday;
    /// <summary>
    /// IDs 380 (fncYouBoneToday) to 389 (fncYouNotBadSmell).
    /// </summary>
    private static funcDelegate fncYouBoneToday, fncYouKitokuToday, fncNotYouOthers, fncNotNewBookQuest, fncNotNewBarQuest, fncYouPurposeNow, fncNotMyHandFlower, fncOkMakeChild, fncMeLifeLow2Year, fncYouNotBadSmell;
    /// <summary>
    /// IDs 390 to 399. The friend-limit group begins with fncMyLimitFriends at 399.
    /// </summary>
    private static funcDelegate fncMyHand4401, fncMyNoHand4401, fncYouBeforeBattle, fncMyFreeLove, fncMeNotBattleToday, fncYouBattleToday, fncYouNotBattleToday, fncMyHandByeByeItem, fncMyNotHandByeByeItem, fncMyLimitFriends;
    /// <summary>
    /// IDs 400 to 409, all friend-limit and overwrite fields. The Overrite spelling is part of the
    /// names.
    /// </summary>
    private static funcDelegate fncMyNotLimitFriends, fncOverriteFriend, fncNotOverriteFriend, fncMyLimitGoodFriend, fncMyNotLimitGoodFriend, fncOverriteGoodFriend, fncNotOverriteGoodFriend, fncMyLimitBestFriend, fncMyNotLimitBestFriend, fncOverriteBestFriend;
    /// <summary>
    /// IDs 410 (fncNotOverriteBestFriend) to 419 (fncHandRenameChild).
    /// </summary>
    private static funcDelegate fncNotOverriteBestFriend, fncYouOthers2, fncYouLowFriend, fncMyNotYourFriend, fncYouNotMyFriend, fncYouFriendRel3, fncYouGoodFriendRel3, fncYouRel3, fncLoverYou, fncHandRenameChild;
    /// <summary>
    /// IDs 420 (fncHandYouMoney120) to 429 (fncMeNotOldman).
    /// </summary>
    private static funcDelegate fncHandYouMoney120, fncHandYouMoney060, fncInfertility, fncNotInfertility, fncFreeTravelerNPC, fncNotMeHandAmulet, fncMeHandMudDumpling, fncMeEquipFaceMask, fncNotMeEquipFaceMask, fncMeNotOldman;
    /// <summary>
    /// IDs 430 (fncYouNotOldman) to 439 (fncHandCandy).
    /// </summary>
    private static funcDelegate fncYouNotOldman, fncMeNotEmptyChild, fncMeEmptyChild, fncHandEgg, fncNotHandEgg, fncLifeLeft2to6, fncYouLowLeft2Year, fncAgeUpper25, fncAgeLower25, fncHandCandy;
    /// <summary>
    /// IDs 440 to 449, ending with the first two wedding fields.
    /// </summary>
    private static funcDelegate fncNotHandCandy, fncMyLeftLifeUpper2, fncYouLeftLifeUpper2, fncYouElite, fncYouNotElite, fncYouNotFarmer, fncYouNotImu, fncMeNotImu, fncMeWeddingToday, fncYouWeddingToday;
    /// <summary>
    /// IDs 450 to 459, including the four quality fields at 453 to 456.
    /// </summary>
    private static funcDelegate fncMeWeddingTomorrow, fncYouWeddingTomorrow, fncHandRenameImu, fncMeHandHighQuality, fncYouHandHighQuality, fncMeHandLowQuality, fncYouHandLowQuality, fncHandImuFood, fncHandImuFriend, fncOwnerMan;
    /// <summary>
    /// IDs 460 (fncOwnerImu) to 469 (fncYouChangeHead).
    /// </summary>
    private static funcDelegate fncOwnerImu, fncNotOwnerMan, fncNotOwnerImu, fncYouOwnerMan, fncNotYouOwnerMan, fncMeMigrant, fncYouMigrant, fncTodayMigrant, fncNotYouHusband, fncYouChangeHead;
    /// <summary>
    /// IDs 470 to 479. fncNewBarQuest2 at 479 opens the slot-2 and slot-3 quest run.
    /// </summary>
    private static funcDelegate fncYouChangeGlass, fncYouChangeBack, fncMeHandHead, fncYouEquipHead, fncMeHandImuDye, fncHandHeartDrop, fncHandEnchantChange, fncHandForImu, fncHandFetusSexChange, fncNewBarQuest2;
    /// <summary>
    /// IDs 480 to 489, all slot-2 and slot-3 quest fields.
    /// </summary>
    private static funcDelegate fncNewBarQuest3, fncNewBookQuest2, fncNewBookQuest3, fncQuestOwnMe2, fncQuestOwnMe3, fncQuestOwnYou2, fncQuestOwnYou3, fncNowBookQuest2, fncNowBookQuest3, fncNowBarQuest2;
    /// <summary>
    /// IDs 490 to 499: fncMeNotPC at 493, and the first two date-arrival fields at 498 and 499.
    /// </summary>
    private static funcDelegate fncNowBarQuest3, fncActiveQuestNPC2, fncActiveQuestNPC3, fncMeNotPC, fncHandFaceChange, fncMeHandDeodorant, fncMeHandHip, fncYouEquipHip, fncArrivalDateFishing, fncArrivalDatePlant;
    /// <summary>
    /// IDs 500 (fncArrivalDateMine) to 509 (fncArrivalDateNiveRock).
    /// </summary>
    private static funcDelegate fncArrivalDateMine, fncArrivalDateHerb, fncArrivalDateLover, fncArrivalDateFriend, fncArrivalDateMaster, fncArrivalDateSlave, fncArrivalDateWaterfall, fncArrivalDateBar, fncArrivalDateRanch, fncArrivalDateNiveRock;
    /// <summary>
    /// IDs 510 to 519. fncPublicSpa (514) and fncLuckTower (515) hold delegates bound to
    /// chkNowPublicSpa and chkArrivalDateLuckTower.
    /// </summary>
    private static funcDelegate fncArrivalDatePublicSpa, fncNowRanch, fncNowWaterfall, fncNowNiveRock, fncPublicSpa, fncLuckTower, fncMyLifeOver6, fncYouLifeOver6, fncMyLifeRange2and6, fncYouLifeRange2and6;
    /// <summary>
    /// IDs 520 to 529: five Gave fields, then five NotGave fields in the same slot order.
    /// </summary>
    private static funcDelegate fncGaveCostume, fncGaveGlass, fncGaveShoulder, fncGaveHead, fncGaveHip, fncNotGaveCostume, fncNotGaveGlass, fncNotGaveShoulder, fncNotGaveHead, fncNotGaveHip;
    /// <summary>
    /// IDs 530 to 539. fncNwBarQuest4 fills 538 and is bound to chkNewBarQuest4.
    /// </summary>
    private static funcDelegate fncMeHandGlass, fncMeHandShoulder, fncYouNotEquipCostume, fncYouNotEquipGlass, fncYouNotEquipShoulder, fncYouNotEquipHead, fncYouNotEquipHip, fncNotMyHandPerfume, fncNwBarQuest4, fncNewBookQuest4;
    /// <summary>
    /// IDs 540 to 549, from fncNowBookQuest4 to fncMeNotHaveLunch.
    /// </summary>
    private static funcDelegate fncNowBookQuest4, fncNowBarQuest4, fncYouNotBornToday, fncYouNotKitokuToday, fncMeNotBornToday, fncMeNotKitokuToday, fncMeHaveFood, fncMeNotHaveFood, fncMeHaveLunch, fncMeNotHaveLunch;
    /// <summary>
    /// IDs 550 to 559. The four fncNotTalkCheck fields bind methods whose names lack the chk
    /// prefix.
    /// </summary>
    private static funcDelegate fncMeHaveFood1, fncMeHaveFood2, fncMeHaveFood3, fncMeHaveLunch1, fncMeHaveLunch2, fncMeHaveLunch3, fncNotTalkCheck304, fncNotTalkCheck305, fncNotTalkCheck308, fncNotTalkCheck309;
    /// <summary>
    /// IDs 560 to 569. Every field here except fncMyHungry2up binds a method without the chk
    /// prefix.
    /// </summary>
    private static funcDelegate fncNowPlantArea, fncNowHerbArea, fncNowMineArea, fncNowArenaArena, fncHaveSweetsBag, fncNotHaveSweetsBag, fncHaveSweets1, fncHaveSweets2, fncHaveSweets3, fncMyHungry2up;
    /// <summary>
    /// IDs 570 and 571 are the last two slots, so the fields total 572, equal to the table size.
    /// </summary>
    private static funcDelegate fncnotMeHandHighQuality, fncnotYouHandHighQuality;
}
