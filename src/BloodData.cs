/*
 * Works out how one person is related to another, and uses the result to decide who may court,
 * marry or talk to whom. GetRelation first tests direct ties inside current families. It then
 * repeats those tests from the point of view of the person's children, parents, siblings and
 * husband, mapping each tie found back through fixed tables. After that it falls back to shared
 * parents, shared grandparents, ancestor traces and finally friendship ties. The lover, marriage
 * and speaking checks all call GetRelation and accept or refuse depending on the kind of relation
 * it returns; marriage also applies company and job rules.
 */
using UnityEngine;
using System.Collections.Generic;

public static class BloodData {
	/// <summary>
	/// Each value is used as an index into the label array built in Label, so adding or reordering
	/// members needs the same change there.
	/// </summary>
	public enum Relation{
		Unknown,
		Mother,
		Father,
		Parents,
		Daughter,
		Son,
		Child,
		GrandMother,
		GrandFather,
		OldestSister,
		OldestBrother,
		LittleSister,
		LittleBrother,
		GrandDaughter,
		GrandSon,
		GreatGrandMother,
		GreatGrandFather,
		ElderAunt,
		ElderUncle,
		LittleAunt,
		LittleUncle,
		Niece,
		Nephew,
		GreatGrandChild,
		Great2GrandMother,
		Great2GrandFather,
		FemaleCousin,
		MaleCousin,
		GrandNiece,
		Great2GrandChild,
		GreatAunt,
		GreatUncle,
		BigSisterInLaw,
		BigBrotherInLaw,
		LittleSisterInLaw,
		LittleBrotherInLaw,
		AuntInLaw,
		UncleInLaw,
		NieceInLaw,
		NephewInLaw,
		MotherInLaw,
		FatherInLaw,
		DaughterInLaw,
		SonInLaw,
		BigSisterHusbandInLaw,
		BigBrotherWifeInLaw,
		LittleSisterHusbandInLaw,
		LittleBrotherWifeInLaw,
		Ancestor,
		Descendant,
		Relatives,
		Me,
		Wife,
		Husband,
		Fiance,
		Lover,
		BestFriend,
		Rival,
		GoodFriend,
		Friends,
		Acquaintance,
		Others,
	};

	/// <summary>
	/// Filled lazily by Label and stays null until the first call.
	/// </summary>
	static string[] relationLabels;
	static string[] relativesName;
	/// <summary>
	/// Returns the display text for a relation by using the enum value as an array index, and null
	/// for any value outside the table, such as an integer cast past Others.
	/// </summary>
	public static string Label(Relation rel){
		if(relationLabels==null){
			// Texts are fetched once on the first call and reused afterwards. Entry order matches
			// the Relation enum one for one.
			relationLabels=new string[]{
				SystemText.RelationUnknown.GetText(),
				SystemText.RelationMother.GetText(),
				SystemText.RelationFather.GetText(),
				SystemText.RelationParents.GetText(),
				SystemText.RelationDaughter.GetText(),
				SystemText.RelationSon.GetText(),
				SystemText.RelationChild.GetText(),
				SystemText.RelationGrandMother.GetText(),
				SystemText.RelationGrandFather.GetText(),
				SystemText.RelationOldestSister.GetText(),
				SystemText.RelationOldestBrother.GetText(),
				SystemText.RelationLittleSister.GetText(),
				SystemText.RelationLittleBrother.GetText(),
				SystemText.RelationGrandDaughter.GetText(),
				SystemText.RelationGrandSon.GetText(),
				SystemText.RelationGreatGrandMother.GetText(),
				SystemText.RelationGreatGrandFather.GetText(),
				SystemText.RelationElderAunt.GetText(),
				SystemText.RelationElderUncle.GetText(),
				SystemText.RelationLittleAunt.GetText(),
				SystemText.RelationLittleUncle.GetText(),
				SystemText.RelationNiece.GetText(),
				SystemText.RelationNephew.GetText(),
				SystemText.RelationGreatGrandChild.GetText(),
				SystemText.RelationGreat2GrandMother.GetText(),
				SystemText.RelationGreat2GrandFather.GetText(),
				SystemText.RelationFemaleCousin.GetText(),
				SystemText.RelationMaleCousin.GetText(),
				SystemText.RelationGrandNiece.GetText(),
				SystemText.RelationGreat2GrandChild.GetText(),
				SystemText.RelationGreatAunt.GetText(),
				SystemText.RelationGreatUncle.GetText(),
				SystemText.RelationBigSisterInLaw.GetText(),
				SystemText.RelationBigBrotherInLaw.GetText(),
				SystemText.RelationLittleSisterInLaw.GetText(),
				SystemText.RelationLittleBrotherInLaw.GetText(),
				SystemText.RelationAuntInLaw.GetText(),
				SystemText.RelationUncleInLaw.GetText(),
				SystemText.RelationNieceInLaw.GetText(),
				SystemText.RelationNephewInLaw.GetText(),
				SystemText.RelationMotherInLaw.GetText(),
				SystemText.RelationFatherInLaw.GetText(),
				SystemText.RelationDaughterInLaw.GetText(),
				SystemText.RelationSonInLaw.GetText(),
				SystemText.RelationBigSisterHusbandInLaw.GetText(),
				SystemText.RelationBigBrotherWifeInLaw.GetText(),
				SystemText.RelationLittleSisterHusbandInLaw.GetText(),
				SystemText.RelationLittleBrotherWifeInLaw.GetText(),
				SystemText.RelationAncestor.GetText(),
				SystemText.RelationDescendant.GetText(),
				SystemText.RelationRelatives.GetText(),
				SystemText.RelationMe.GetText(),
				SystemText.RelationWife.GetText(),
				SystemText.RelationHusband.GetText(),
				SystemText.RelationFiance.GetText(),
				SystemText.RelationLover.GetText(),
				SystemText.RelationBestFriend.GetText(),
				SystemText.RelationRival.GetText(),
				SystemText.RelationGoodFriend.GetText(),
				SystemText.RelationFriends.GetText(),
				SystemText.RelationAcquaintance.GetText(),
				SystemText.RelationOthers.GetText(),
			};
		}
		if(relationLabels!=null){
			int i=(int)rel;
			if(i>=0 && i<relationLabels.Length){
				return relationLabels[i];
			}
		}
		return null;
	}

	//===========================================================================================
	static Relation switchSexIndex(ProfileData.SexCode sex,Relation female,Relation male){
		switch(sex){
		case ProfileData.SexCode.Female:	return female;
		case ProfileData.SexCode.Male:		return male;
		}
		return Relation.Unknown;
	}
	/// <summary>
	/// Chooses the Oldest pair when pkg.IsElder is true and the Little pair otherwise; the given
	/// sex picks sister or brother.
	/// </summary>
	static Relation getBrother(package pkg,ProfileData.SexCode youSex){
		if(pkg.IsElder){
			return switchSexIndex(youSex,Relation.OldestSister,Relation.OldestBrother);
		}else{
			return switchSexIndex(youSex,Relation.LittleSister,Relation.LittleBrother);
		}
	}
	/// <summary>
	/// Reports the second person as a grandparent of the first by looking for any of the first
	/// person's parents in the second person's Children list. The first person needs at least two
	/// parents recorded, and the result is gendered by the second person's sex.
	/// </summary>
	static Relation analyzeGrand(ProfileData me,ProfileData you){
		List<uint> mp=me.Parents;
		if(mp!=null && mp.Count>=2){
			List<uint> yc=you.Children;
			if(yc!=null && yc.Count>0){
				foreach(uint mym in mp){
					foreach(uint myc in yc){
						if(mym==myc){
							return switchSexIndex(you.Sex,Relation.GrandMother,Relation.GrandFather);
						}
					}
				}
			}
		}
		return Relation.Unknown;
	}
	/// <summary>
	/// Tests the direct ties between the two people in pkg in a fixed order, and the first match
	/// wins: spouses, shared old family, you as my child, me as your child, grandparent in either
	/// direction, then you as the wife of one of my brothers. Returns Unknown when none apply.
	/// GetRelation also calls it with a child, parent, sibling or husband in the my slot to find
	/// indirect ties.
	/// </summary>
	static Relation analyzeBasic(package pkg){
	// 夫
		if(pkg.IsHusband){
			return switchSexIndex(pkg.youInfo.prof.Sex,Relation.Wife,Relation.Husband);
		}
		// A shared nonzero old family ID marks siblings. Zero means no old family, so two people
		// without one are not matched here.
		if(pkg.myInfo.prof.OldFamilyId!=0 && pkg.myInfo.prof.OldFamilyId==pkg.youInfo.prof.OldFamilyId){
			return getBrother(pkg,pkg.youInfo.prof.Sex);
		}
	// 娘.子
		FamilyData myFamily=pkg.myInfo.prof.CurFamilyData;
		if(myFamily!=null){
			if(myFamily.IsChildZone(pkg.youInfo.who)){
				if(pkg.myInfo.index<FamilyData.FamilyIndex.Successor){
					return switchSexIndex(pkg.youInfo.prof.Sex,Relation.Daughter,Relation.Son);
				}else{
					return getBrother(pkg,pkg.youInfo.prof.Sex);
				}
			}
		}
	// 母.父
		FamilyData youFamily=pkg.youInfo.prof.CurFamilyData;
		if(youFamily!=null){
			if(youFamily.IsChildZone(pkg.myInfo.who)){
				if(pkg.youInfo.index<FamilyData.FamilyIndex.Successor){
					return switchSexIndex(pkg.youInfo.prof.Sex,Relation.Mother,Relation.Father);
				}else{
					return getBrother(pkg,pkg.youInfo.prof.Sex);
				}
			}
		}
	// 祖父.孫
		Relation gdl=analyzeGrand(pkg.myInfo.prof,pkg.youInfo.prof);
		if(gdl!=Relation.Unknown){
			return gdl;
		}
		// Reversed call that finds me as your grandparent. Its own result is gendered by my sex
		// and is only compared with Unknown; the returned label uses your sex.
		gdl=analyzeGrand(pkg.youInfo.prof,pkg.myInfo.prof);
		if(gdl!=Relation.Unknown){
			return switchSexIndex(pkg.youInfo.prof.Sex,Relation.GrandDaughter,Relation.GrandSon);
		}
	// 兄嫁.弟嫁
		uint youHusbandId=pkg.youInfo.prof.HusbandID;
		List<uint> list=pkg.myInfo.prof.Brothers;
		if(list!=null){
			foreach(uint who in list){
				if(who==youHusbandId){
					if(pkg.myInfo.prof.IsElder(WorldData.FindProfile(who))){
						return switchSexIndex(pkg.youInfo.prof.Sex,Relation.BigSisterInLaw,Relation.BigBrotherInLaw);
					}else{
						return switchSexIndex(pkg.youInfo.prof.Sex,Relation.LittleSisterInLaw,Relation.LittleBrotherInLaw);
					}
				}
			}
		}
		return Relation.Unknown;
	}
	/// <summary>
	/// Builds a pair from the first two parent IDs, ignoring any extra entries. Returns None unless
	/// both IDs resolve to profiles.
	/// </summary>
	static package getParentsInfo(ProfileData man){
		List<uint> pl=man.Parents;
		if(pl!=null && pl.Count>=2){
			package pkg=new package(pl[0],pl[1]);
			if(pkg.myInfo.IsExist && pkg.youInfo.IsExist){
				return pkg;
			}
		}
		return package.None;
	}
	/// <summary>
	/// Takes the children from the profile's own Children list, not from the family's child zone.
	/// </summary>
	static List<uint> getChildrenID(familyInfo bas){
		// Members at Successor or later slots return null, so they are not treated as having
		// children in this family.
		if(bas.index<FamilyData.FamilyIndex.Successor){
			return bas.prof.Children;
		}
		return null;
	}
	/// <summary>
	/// Collects the parents of each listed parent, skipping any parent with fewer than two
	/// recorded. Example: parents A and B, where A's parents are C and D and B has one parent,
	/// gives [C, D]. Returns null when fewer than two parents are passed in, or an empty list when
	/// none qualify. Duplicates are kept.
	/// </summary>
	static List<uint> grandParents(List<uint> parents){
		if(parents!=null && parents.Count>=2){
			List<uint> ret=new List<uint>();
			foreach(uint par in parents){
				ProfileData p=WorldData.FindProfile(par);
				if(p!=null){
					List<uint> pl=p.Parents;
					if(pl!=null && pl.Count>=2){
						foreach(uint forPar in pl){
							ret.Add(forPar);
						}
					}
				}
			}
			return ret;
		}
		return null;
	}
	/// <summary>
	/// Merges the Brothers lists of every listed person into one list, keeping duplicates. Returns
	/// null when fewer than two people are passed in.
	/// </summary>
	static List<uint> grandBrothers(List<uint> grandList){
		if(grandList!=null && grandList.Count>=2){
			List<uint> ret=new List<uint>();
			foreach(uint gl in grandList){
				ProfileData p=WorldData.FindProfile(gl);
				if(p!=null){
					List<uint> pl=p.Brothers;
					if(pl!=null && pl.Count>0){
						foreach(uint forGrand in pl){
							ret.Add(forGrand);
						}
					}
				}
			}
			return ret;
		}
		return null;
	}

	/// <summary>
	/// Depth limit for traceAncestor: depths 0 through 7 are searched, so a match can be up to
	/// eight generations back.
	/// </summary>
	const int MaxBackSteps=8;
	/// <summary>
	/// Depth-first search up the Parents links from me for youID. Returns the depth at which youID
	/// appears among a person's parents, taking the smallest depth over all branches, or -1 when it
	/// is not found within MaxBackSteps.
	/// </summary>
	static int traceAncestor(int depth,ProfileData me,uint youID){
		if(depth<MaxBackSteps){
			List<uint> parents=me.Parents;
			if(parents!=null && parents.Count>0){
				foreach(uint par in parents){
					if(par==youID){
						return depth;
					}
				}
				int smallDepth=-1;
				foreach(uint par in parents){
					ProfileData p=WorldData.FindProfile(par);
					if(p!=null){
						int dep=traceAncestor(depth+1,p,youID);
						// A search always starts one level deeper, so any hit is at least 1; this
						// check only filters out the -1 not-found result.
						if(dep>0){
							if(dep<smallDepth || smallDepth<0){
								smallDepth=dep;
							}
						}
					}
				}
				return smallDepth;
			}
		}
		return -1;
	}
	/// <summary>
	/// Lists the person plus their parents, grandparents and great-grandparents, up to 15 IDs. A
	/// level is expanded only when the person above has at least two parents recorded.
	/// </summary>
	static List<uint> nearListAncestor(ProfileData prof){
		List<uint> ret=new List<uint>();
		ret.Add(prof.ProfileId);
		List<uint> par=prof.Parents;
		if(par!=null && par.Count>=2){
			foreach(uint park in par){
				ret.Add(park);
				ProfileData p=WorldData.FindProfile(park);
				List<uint> grandPar=p!=null ? p.Parents : null;
				if(grandPar!=null && grandPar.Count>=2){
					foreach(uint grand in grandPar){
						ret.Add(grand);
						ProfileData g=WorldData.FindProfile(grand);
						List<uint> gParent=g!=null ? g.Parents : null;
						if(gParent!=null && gParent.Count>=2){
							foreach(uint great in gParent){
								ret.Add(great);
							}
						}
					}
				}
			}
		}
		return ret;
	}

	//===========================================================================================
	static Relation getRelationBaseChild(Relation r){
		switch(r){
		case Relation.Me:			return Relation.Child;
		case Relation.Wife:			return Relation.DaughterInLaw;
		case Relation.Husband:		return Relation.SonInLaw;
		case Relation.Mother:		return Relation.Wife;
		case Relation.Father:		return Relation.Husband;
		case Relation.Daughter:		return Relation.GrandDaughter;
		case Relation.Son:			return Relation.GrandSon;
		case Relation.GrandMother:	return Relation.MotherInLaw;
		case Relation.GrandFather:	return Relation.FatherInLaw;
		case Relation.OldestSister:	return Relation.Daughter;
		case Relation.OldestBrother:return Relation.Son;
		case Relation.LittleSister:	return Relation.Daughter;
		case Relation.LittleBrother:return Relation.Son;
		case Relation.GrandDaughter:return Relation.GreatGrandChild;
		case Relation.GrandSon:		return Relation.GreatGrandChild;
		case Relation.BigSisterInLaw:	return Relation.DaughterInLaw;
		case Relation.BigBrotherInLaw:	return Relation.SonInLaw;
		case Relation.LittleSisterInLaw:return Relation.DaughterInLaw;
		case Relation.LittleBrotherInLaw:return Relation.SonInLaw;
		}
		return Relation.Unknown;
	}
	/// <summary>
	/// Converts a tie my parent has to you into mine: a parent's Mother is my GrandMother, a
	/// parent's OldestBrother is my ElderUncle, and a parent's Son is my OldestBrother. Unlisted
	/// values become Unknown.
	/// </summary>
	static Relation getRelationBaseParent(Relation r){
		switch(r){
		case Relation.Me:			return Relation.Parents;
		case Relation.Wife:			return Relation.Mother;
		case Relation.Husband:		return Relation.Father;
		case Relation.Mother:		return Relation.GrandMother;
		case Relation.Father:		return Relation.GrandFather;
		case Relation.Daughter:		return Relation.OldestSister;
		case Relation.Son:			return Relation.OldestBrother;
		case Relation.GrandMother:	return Relation.GreatGrandMother;
		case Relation.GrandFather:	return Relation.GreatGrandFather;
		case Relation.OldestSister:	return Relation.ElderAunt;
		case Relation.OldestBrother:return Relation.ElderUncle;
		case Relation.LittleSister:	return Relation.LittleAunt;
		case Relation.LittleBrother:return Relation.LittleUncle;
		case Relation.GrandDaughter:return Relation.Niece;
		case Relation.GrandSon:		return Relation.Nephew;
		case Relation.BigSisterInLaw:	return Relation.AuntInLaw;
		case Relation.BigBrotherInLaw:	return Relation.UncleInLaw;
		case Relation.LittleSisterInLaw:return Relation.AuntInLaw;
		case Relation.LittleBrotherInLaw:return Relation.UncleInLaw;
		}
		return Relation.Unknown;
	}
	/// <summary>
	/// Converts a sibling's tie to you into mine: a sibling's Son is my Nephew, and a sibling's
	/// Mother is my Mother too. GetRelation handles Wife and Husband itself before calling this.
	/// </summary>
	static Relation getRelationBaseBrother(Relation r){
		switch(r){
		case Relation.Me:			return Relation.Unknown;
		case Relation.Wife:			return Relation.BigSisterInLaw;
		case Relation.Husband:		return Relation.BigBrotherInLaw;
		case Relation.Mother:		return Relation.Mother;
		case Relation.Father:		return Relation.Father;
		case Relation.Daughter:		return Relation.Niece;
		case Relation.Son:			return Relation.Nephew;
		case Relation.GrandMother:	return Relation.Relatives;
		case Relation.GrandFather:	return Relation.Relatives;
		case Relation.OldestSister:	return Relation.OldestSister;
		case Relation.OldestBrother:return Relation.OldestBrother;
		case Relation.LittleSister:	return Relation.LittleSister;
		case Relation.LittleBrother:return Relation.LittleBrother;
		case Relation.GrandDaughter:return Relation.GrandNiece;
		case Relation.GrandSon:		return Relation.GrandNiece;
		case Relation.BigSisterInLaw:	return Relation.BigSisterInLaw;
		case Relation.BigBrotherInLaw:	return Relation.BigBrotherInLaw;
		case Relation.LittleSisterInLaw:return Relation.LittleSisterInLaw;
		case Relation.LittleBrotherInLaw:return Relation.LittleBrotherInLaw;
		}
		return Relation.Unknown;
	}
	/// <summary>
	/// Converts my husband's tie to you into mine: his Mother is my MotherInLaw, his Son is my Son,
	/// and his in-laws collapse to Relatives.
	/// </summary>
	static Relation getRelationBaseHusband(Relation r){
		switch(r){
		case Relation.Me:			return Relation.Husband;
		case Relation.Wife:			return Relation.Me;
		case Relation.Husband:		return Relation.Me;
		case Relation.Mother:		return Relation.MotherInLaw;
		case Relation.Father:		return Relation.FatherInLaw;
		case Relation.Daughter:		return Relation.Daughter;
		case Relation.Son:			return Relation.Son;
		case Relation.GrandMother:	return Relation.Relatives;
		case Relation.GrandFather:	return Relation.Relatives;
		case Relation.OldestSister:	return Relation.BigSisterInLaw;
		case Relation.OldestBrother:return Relation.BigBrotherInLaw;
		case Relation.LittleSister:	return Relation.LittleSisterInLaw;
		case Relation.LittleBrother:return Relation.LittleBrotherInLaw;
		case Relation.GrandDaughter:return Relation.GrandDaughter;
		case Relation.GrandSon:		return Relation.GrandSon;
		case Relation.BigSisterInLaw:	return Relation.Relatives;
		case Relation.BigBrotherInLaw:	return Relation.Relatives;
		case Relation.LittleSisterInLaw:return Relation.Relatives;
		case Relation.LittleBrotherInLaw:return Relation.Relatives;
		}
		return Relation.Unknown;
	}
	//===========================================================================================
	public static Relation GetRelation(ProfileData me,ProfileData you){
		// Both profiles must be non-null because their IDs are read first. Identical IDs return Me
		// at once.
		if(me.ProfileId==you.ProfileId){
			return Relation.Me;
		}
		package mypkg=new package(me,you);
		// Only my side is checked, and a package built from a non-null profile always has my side
		// set, so this passes whenever me is given.
		if(mypkg.IsExist){
		// 基本血縁関係
			Relation ret=analyzeBasic(mypkg);
			if(ret!=Relation.Unknown){
				return ret;
			}
		// 親子 子供のうち祖父母とその世代
			List<uint> list=getChildrenID(mypkg.myInfo);
			if(list!=null && list.Count>0){
				foreach(uint who in list){
					familyInfo childInfo=new familyInfo(who);
					// Children with no slot in a current family (Limit) are skipped.
					if(childInfo.IsExist && childInfo.index<FamilyData.FamilyIndex.Limit){
						package childPkg=new package(childInfo,mypkg.youInfo);
						ret=analyzeBasic(childPkg);
						if(ret!=Relation.Unknown){
							return getRelationBaseChild(ret);
						}
					}
				}
			 }
		// 親(父母それぞれから)
			package parPkg=getParentsInfo(me);
			// The first listed parent is tried before the second, so list order decides which side
			// wins when both match.
			if(parPkg.IsExist){
				package pkg=new package(parPkg.myInfo,mypkg.youInfo);
				ret=analyzeBasic(pkg);
				if(ret!=Relation.Unknown){
					return getRelationBaseParent(ret);
				}
				pkg=new package(parPkg.youInfo,mypkg.youInfo);
				ret=analyzeBasic(pkg);
				if(ret!=Relation.Unknown){
					return getRelationBaseParent(ret);
				}
			}
		// 兄弟(相手側)
			List<uint> brothers=mypkg.myInfo.prof.Brothers;
			if(brothers!=null && brothers.Count>0){
				foreach(uint who in brothers){
					familyInfo childInfo=new familyInfo(who);
					if(childInfo.IsExist && childInfo.index<FamilyData.FamilyIndex.Limit){
						package childPkg=new package(childInfo,mypkg.youInfo);
						ret=analyzeBasic(childPkg);
						switch(ret){
						case Relation.Unknown:break;
						case Relation.Wife:
							return mypkg.IsElder ? Relation.BigSisterInLaw : Relation.LittleSisterInLaw;
						case Relation.Husband:
							return mypkg.IsElder ? Relation.BigBrotherInLaw : Relation.LittleBrotherInLaw;
						default:
							return getRelationBaseBrother(ret);
						}
					}
				}
			}
		// 夫婦
			uint husbandID=me.HusbandID;
			if(husbandID!=0){
				familyInfo husbandInfo=new familyInfo(husbandID);
				if(husbandInfo.IsExist){
					package	husbandPkg=new package(husbandInfo,mypkg.youInfo);
					ret=analyzeBasic(husbandPkg);
					if(ret!=Relation.Unknown){
						return getRelationBaseHusband(ret);
					}
				}
			}
		// 従兄弟
			List<uint> myParent=mypkg.myInfo.prof.Parents;
			List<uint> youParent=mypkg.youInfo.prof.Parents;
			// Any single parent in common makes them siblings. Cousins share a grandparent
			// instead.
			if(myParent!=null && youParent!=null && myParent.Count>0 && youParent.Count>0){
				foreach(uint mp in myParent){
					foreach(uint yp in youParent){
						if(mp==yp){
							return getBrother(mypkg,mypkg.youInfo.prof.Sex);
						}
					}
				}
			}
			// Cousins need a grandparent in common. grandParents returns null for anyone with
			// fewer than two parents recorded, so such a person is never matched as a cousin here.
			List<uint> myGrand=grandParents(myParent);
			List<uint> youGrand=grandParents(youParent);
			if(myGrand!=null && youGrand!=null){
				foreach(uint mg in myGrand){
					foreach(uint yg in youGrand){
						if(mg==yg){
							return switchSexIndex(mypkg.youInfo.prof.Sex,Relation.FemaleCousin,Relation.MaleCousin);
						}
					}
				}
			}
		// 親戚
		// 相手側の先祖
			int dep=traceAncestor(0,mypkg.myInfo.prof,you.ProfileId);
			if(dep>=0){
				if(dep<4){
					Relation[,] rels={
						{Relation.Mother,Relation.Father},
						{Relation.GrandMother,Relation.GrandFather},
						{Relation.GreatGrandMother,Relation.GreatGrandFather},
						{Relation.Great2GrandMother,Relation.Great2GrandFather},
						};
					return switchSexIndex(mypkg.youInfo.prof.Sex,rels[dep,0],rels[dep,1]);
				}else{
					if(dep>=0){
						return Relation.Ancestor;
					}
				}
			}
		// 相手方の子孫
			dep=traceAncestor(0,mypkg.youInfo.prof,me.ProfileId);
			if(dep>=0){
				if(dep<4){
					Relation[,] rels={
						{Relation.Daughter,Relation.Son},
						{Relation.GrandDaughter,Relation.GrandSon},
						{Relation.GreatGrandChild,Relation.GreatGrandChild},
						{Relation.Great2GrandChild,Relation.Great2GrandChild},
						};
					return switchSexIndex(mypkg.youInfo.prof.Sex,rels[dep,0],rels[dep,1]);
				}else{
					return Relation.Descendant;
				}
			}
		// 大叔父.大叔母
		/*	大オバ	曾祖母の兄弟	4世代親等	三従弟の子	6親等
			小オバ	祖母の兄弟	3世代親等	従弟の子	5親等
			オジ	親の兄弟	2世代親等	異父同母の兄弟	4親等
			オバ	母の兄弟	2世代親等	異父同母の姉妹	4親等
			叔父	父の兄弟	2世代親等	再従兄弟	4親等
			叔母	父の姉妹	2世代親等	再従姉妹	4親等
			従兄弟(従兄)	叔父の子	3世代親等		3親等
			従兄弟(従姉)	叔母の子	3世代親等		3親等
			いとこ甥			再従兄弟の子	3世代親等	4親等
			いとこ姪			再従姉妹の子	3世代親等	4親等
		*/
			List<uint> greats=grandParents(me.Parents);
			if(greats!=null && greats.Count>=2){
				List<uint> greatuncles=grandBrothers(greats);
				if(greatuncles!=null && greatuncles.Count>0){
					foreach(uint gs in greatuncles){
						if(gs==you.ProfileId){
							return switchSexIndex(mypkg.youInfo.prof.Sex,Relation.GreatAunt,Relation.GreatUncle);
						}
					}
				}
			}
		// 縁戚
			List<uint> meAnces=nearListAncestor(me);
			List<uint> youAnces=nearListAncestor(you);
			if(meAnces!=null && youAnces!=null){
				foreach(uint ma in meAnces){
					foreach(uint ya in youAnces){
						if(ma==ya){
							return Relation.Relatives;
						}
					}
				}
			}
		// 交友関係
			HumanData myMan=me.LifeData;
			HumanData youMan=you.LifeData;
			if(myMan!=null && youMan!=null){
				if(myMan.IsFiance(youMan)){
					return Relation.Fiance;
				}
				if(myMan.IsLover(youMan)){
					return Relation.Lover;
				}
				if(myMan.IsBestFriend(youMan)){
					return Relation.BestFriend;
				}
				if(myMan.IsRival(youMan)){
					return Relation.Rival;
				}
				if(myMan.IsGoodFriend(youMan)){
					return Relation.GoodFriend;
				}
				if(myMan.IsFriend(youMan)){
					return Relation.Friends;
				}
				if(myMan.IsAcquaintance(youMan)){
					return Relation.Acquaintance;
				}
			}
		}
		return Relation.Unknown;
	}
	//===========================================================================================
	struct familyInfo{
		public uint who;
		public FamilyData.FamilyIndex index;
		public ProfileData prof;
		public familyInfo(uint _who){
			who=_who;
			index=FamilyData.FamilyIndex.Limit;
			if(_who!=0){
				prof=WorldData.FindProfile(_who);
				if(prof!=null){
					FamilyData family=prof.CurFamilyData;
					if(family!=null){
						index=family.Find(_who);
					}
				}
			}else{
				prof=null;
			}
		}
		/// <summary>
		/// Same as the ID constructor but starts from a profile. A null profile gives who 0, no
		/// profile and the Limit slot.
		/// </summary>
		public familyInfo(ProfileData _man){
			index=FamilyData.FamilyIndex.Limit;
			if(_man!=null){
				prof=_man;
				who=_man.ProfileId;
				FamilyData family=prof.CurFamilyData;
				if(family!=null){
					index=family.Find(who);
				}
			}else{
				prof=null;
				who=0;
			}
		}
		public bool IsExist{get{return prof!=null;}}
		/// <summary>
		/// Zero when there is no profile.
		/// </summary>
		public int Birthday{get{return prof==null ? 0 : prof.BirthDay.Value;}}
		public static familyInfo None{get{return new familyInfo(null);}}
	}
	/// <summary>
	/// Pairs the my and your sides of one comparison. The ID and profile constructors skip the
	/// lookup for your side when mine is missing and leave it as None; the third constructor copies
	/// both sides as given.
	/// </summary>
	struct package{
		public familyInfo myInfo;
		public familyInfo youInfo;

		public package(ProfileData _me,ProfileData _you){
			myInfo=new familyInfo(_me);
			if(myInfo.IsExist){
				youInfo=new familyInfo(_you);
			}else{
				youInfo=familyInfo.None;
			}
		}
		public package(uint _me,uint _you){
			myInfo=new familyInfo(_me);
			if(myInfo.IsExist){
				youInfo=new familyInfo(_you);
			}else{
				youInfo=familyInfo.None;
			}
		}
		public package(familyInfo _me,familyInfo _you){
			myInfo=_me;
			youInfo=_you;
		}
		/// <summary>
		/// Only my side is tested, so your side may still be empty.
		/// </summary>
		public bool IsExist{get{return myInfo.IsExist;}}
		/// <summary>
		/// This is true only for two members of the same current family in the Leader and
		/// Partner slots. Both profiles must be non-null.
		/// </summary>
		public bool IsHusband{get{
			if(myInfo.prof.CurrentFamilyId==youInfo.prof.CurrentFamilyId){
				if(
					(myInfo.index==FamilyData.FamilyIndex.Leader && youInfo.index==FamilyData.FamilyIndex.Partner) ||
					(myInfo.index==FamilyData.FamilyIndex.Partner && youInfo.index==FamilyData.FamilyIndex.Leader)
				){
					return true;
				}
			}
			return false;
		}}
		/// <summary>
		/// Delegates to my profile's IsElder with yours, so both profiles must be non-null.
		/// </summary>
		public bool IsElder{
			get{
				return myInfo.prof.IsElder(youInfo.prof);
			}
		}
		/// <summary>
		/// Both sides are empty and IsExist is false.
		/// </summary>
		public static package None{get{return new package(null,null);}}
	}
	//===========================================================================================
	public static bool IsKingOrSuccessor(HumanData man){
		if(man.IsKing){
			return true;
		}
		uint kingSuccesserId=WorldData.SaveData.KingData.SuccessorId;
		if(kingSuccesserId==man.ManId){
			return true;
		}
		List<uint> parents=man.Profile.Parents;
		if(parents!=null){
			foreach(uint par in parents){
				if(kingSuccesserId==par){
					return true;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// True only for Striker-company members who are the Strikers' patriarch, successor or next
	/// successor.
	/// </summary>
	public static bool IsStrikerOrSuccessor(HumanData man){
		if(man.Company==HumanData.Group.Striker){
			if(WorldData.Companys.Strikers.IsPatriarch(man)){
				return true;
			}
			if(WorldData.Companys.Strikers.IsSuccessor(man)){
				return true;
			}
			if(WorldData.Companys.Strikers.IsNextSuccessor(man)){
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Rules for a royal me choosing a partner: never another Royal. When me is in the king's line,
	/// the partner also cannot be in the Striker leadership line and, outside initial data
	/// generation, cannot be first generation.
	/// </summary>
	static bool isCanMarryRoyal(HumanData me,HumanData you){
		if(you.Company==HumanData.Group.Royal){
			return false;
		}
		if(IsKingOrSuccessor(me)){
			if(IsStrikerOrSuccessor(you)){
				return false;
			}
			if(!WorldData.IsMakingInitialData){
				if(you.IsFirstGeneration){
					return false;
				}
			}
		}
		return true;
	}
	/// <summary>
	/// Striker counterpart: never another Striker. When me is in the Striker leadership line, only
	/// People or Farmer partners who are not in the king's line are allowed.
	/// </summary>
	public static bool IsCanMarryStriker(HumanData me,HumanData you){
		if(you.Company==HumanData.Group.Striker){
			return false;
		}
		if(IsStrikerOrSuccessor(me)){
			HumanData.Group gp=you.Company;
			// The empty branch lets People and Farmer through; every other group is refused.
			if(gp==HumanData.Group.People || gp==HumanData.Group.Farmer){
			}else{
				return false;
			}

			if(IsKingOrSuccessor(you)){
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// Both leader checks accept the same three job titles and differ only in the company required:
	/// Knight here, Gunner in testMagicLeader.
	/// </summary>
	static bool testKnightLeader(HumanData man){
		if(man.Company==HumanData.Group.Knight){
			if(
				man.CurrentJob==JobTitle.Index.KnightCaptain ||
				man.CurrentJob==JobTitle.Index.GunnerMaster ||
				man.CurrentJob==JobTitle.Index.Chairperson
				){
				return true;
			}
		}
		return false;
	}
	static bool testMagicLeader(HumanData man){
		if(man.Company==HumanData.Group.Gunner){
			if(
				man.CurrentJob==JobTitle.Index.GunnerMaster ||
				man.CurrentJob==JobTitle.Index.KnightCaptain ||
				man.CurrentJob==JobTitle.Index.Chairperson
				){
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Applies job rules from me's side only; IsCanMarriage calls it in both directions. Royal
	/// members go through isCanMarryRoyal. A Knight leader cannot marry a Gunner leader or the
	/// reverse, and companies not listed are refused.
	/// </summary>
	static bool testMarryJob(HumanData me,HumanData you){
		if(me.IsRoyal){
			return isCanMarryRoyal(me,you);
		}

		switch(me.Company){
		case HumanData.Group.Striker:
			if(IsCanMarryStriker(me,you)){
			}else{
				return false;
			}
			break;
		case HumanData.Group.Knight:
			if(testKnightLeader(me) && testMagicLeader(you)){
				return false;
			}
			break;
		case HumanData.Group.Gunner:
			if(testMagicLeader(me) && testKnightLeader(you)){
				return false;
			}
			break;
		case HumanData.Group.Farmer:
		case HumanData.Group.People:
			break;
		default:
			return false;
		}
		return true;
	}
	/// <summary>
	/// True for living adults in one of the six listed companies; any other company fails.
	/// </summary>
	static bool testAdult(HumanData man){
		if(man.IsLiving && man.IsAdult){
			switch(man.Company){
			case HumanData.Group.Royal:
			case HumanData.Group.Knight:
			case HumanData.Group.Striker:
			case HumanData.Group.Gunner:
			case HumanData.Group.Farmer:
			case HumanData.Group.People:
				return true;
			}
		}
		return false;
	}
	//===========================================================================================
	public static bool IsCanLover(HumanData me,HumanData you){
		if(testLoverRelation(me,you)){
			if(me.IsRoyal){
				if(
					you.IsFirstGeneration ||
					you.IsTopStriker
					){
					return true;
				}
			}
			if(you.IsRoyal){
				if(
					me.IsFirstGeneration ||
					me.IsTopStriker
					){
					return true;
				}
			}
			if(!testMarriageRelation(me,you)){
				return false;
			}
			return true;
		}
		return false;
	}
	/// <summary>
	/// Fails for null, same-sex, same-family, unknown-sex, non-human, already married or non-adult
	/// pairs.
	/// </summary>
	static bool testLoverRelation(HumanData me,HumanData you){
		if(me==null || you==null){
			return false;
		}
		if(
			me.Sex==you.Sex ||
			me.FamilyId==you.FamilyId ||
			me.Sex==ProfileData.SexCode.Unknown ||
			you.Sex==ProfileData.SexCode.Unknown ||
			me.Tribe!=AnimalData.TribeCode.Human ||
			you.Tribe!=AnimalData.TribeCode.Human ||
			me.IsMarriaged ||
			you.IsMarriaged ||
			!me.IsAdult ||
			!you.IsAdult
		){
			return false;
		}
		return true;
	}
	//===========================================================================================
	public static bool IsCanMarriage(bool testJob,HumanData me,HumanData you){
		if(!testLoverRelation(me,you) || !testAdult(me) || !testAdult(you)){
			return false;
		}
		if(testJob){
			if(!testMarryJob(me,you)){
				return false;
			}
			if(!testMarryJob(you,me)){
				return false;
			}
		}
		if(!testMarriageRelation(me,you)){
			return false;
		}
		return true;
	}
	/// <summary>
	/// Refuses close kin, in-laws, spouses and Me. Relations not listed, such as cousins,
	/// great-aunts, Great2Grand ranks, Ancestor, Descendant, Relatives, social ties and Unknown,
	/// are allowed.
	/// </summary>
	static bool testMarriageRelation(HumanData me,HumanData you){
		switch(GetRelation(me.Profile,you.Profile)){
		case Relation.Mother:
		case Relation.Father:
		case Relation.Parents:
		case Relation.Daughter:
		case Relation.Son:
		case Relation.Child:
		case Relation.GrandMother:
		case Relation.GrandFather:
		case Relation.OldestSister:
		case Relation.OldestBrother:
		case Relation.LittleSister:
		case Relation.LittleBrother:
		case Relation.GrandDaughter:
		case Relation.GrandSon:
		case Relation.GreatGrandMother:
		case Relation.GreatGrandFather:
		case Relation.ElderAunt:
		case Relation.ElderUncle:
		case Relation.LittleAunt:
		case Relation.LittleUncle:
		case Relation.Niece:
		case Relation.Nephew:
		case Relation.GreatGrandChild:
		case Relation.BigSisterInLaw:
		case Relation.BigBrotherInLaw:
		case Relation.LittleSisterInLaw:
		case Relation.LittleBrotherInLaw:
		case Relation.AuntInLaw:
		case Relation.UncleInLaw:
		case Relation.NieceInLaw:
		case Relation.NephewInLaw:
		case Relation.MotherInLaw:
		case Relation.FatherInLaw:
		case Relation.DaughterInLaw:
		case Relation.SonInLaw:
		case Relation.BigSisterHusbandInLaw:
		case Relation.BigBrotherWifeInLaw:
		case Relation.LittleSisterHusbandInLaw:
		case Relation.LittleBrotherWifeInLaw:
		case Relation.Me:
		case Relation.Wife:
		case Relation.Husband:
			return false;
		}
		return true;
	}
	//===========================================================================================
	//	会話する可能性があるか
	public static bool TestSpeakFamily(HumanData me,HumanData you){
		if(me!=null && you!=null){
			if(me.HomeArea.IsEqual(you.HomeArea)){
				return true;
			}
			return TestSpeakRelation3(me,you);
		}
		return false;
	}
	/// <summary>
	/// True for parents, children, siblings, grandparents, grandchildren, great-grandparents,
	/// great-grandchildren, aunts, uncles, nieces, nephews, spouses and Me. In-laws, cousins and
	/// other relations return false.
	/// </summary>
	public static bool TestSpeakRelation3(HumanData me,HumanData you){
		if(me!=null && you!=null){
			switch(GetRelation(me.Profile,you.Profile)){
			case Relation.Mother:
			case Relation.Father:
			case Relation.Parents:
			case Relation.Daughter:
			case Relation.Son:
			case Relation.Child:
			case Relation.GrandMother:
			case Relation.GrandFather:
			case Relation.OldestSister:
			case Relation.OldestBrother:
			case Relation.LittleSister:
			case Relation.LittleBrother:
			case Relation.GrandDaughter:
			case Relation.GrandSon:
			case Relation.GreatGrandMother:
			case Relation.GreatGrandFather:
			case Relation.ElderAunt:
			case Relation.ElderUncle:
			case Relation.LittleAunt:
			case Relation.LittleUncle:
			case Relation.Niece:
			case Relation.Nephew:
			case Relation.GreatGrandChild:
			case Relation.Me:
			case Relation.Wife:
			case Relation.Husband:
				return true;
			default:
				break;
			}
		}
		return false;
	}
}
