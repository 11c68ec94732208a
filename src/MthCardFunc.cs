/*
 * Static rewrite rules for trees of add and product cards, where each group holds a list of
 * EqtGroupElt and each element's m_Positiv flag gives the term's sign in a sum and marks divided
 * factors in a product. Each Simplify rule acts on one node and returns whether it changed the
 * tree. DoAllSimplification runs them in sequence, and the recursive overloads walk the children,
 * restarting after any change because the lists being enumerated are edited. Developp works on a
 * clone: it simplifies it, then calls DeveloppOneStep repeatedly, each call distributing one
 * product over one sum, until no step applies.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MthCardFunc
{
		public MthCardFunc ()
		{
		}
	
		public static bool SimplifyEmptyCard (MthCardBase _mcb)
		{
				// A card that prints as an empty string is detached, except at the root, where it
				// has no parent.
				if (_mcb.Print () == string.Empty && _mcb.m_Parent != null) {
						_mcb.m_Parent.RemoveChild (_mcb);
						return true;
				}        
				
				return false;
		}

		public static bool SimplifyOnlyBubble (MthCardBase _mcb)
		{
				if (_mcb is MthCardGroupAdd) {
						MthCardGroupAdd mcga = (MthCardGroupAdd)_mcb;
			
						// Only an empty add group that has a bracket is removed.
						if (mcga.m_Bracket != null && mcga.m_Parent != null && mcga.m_LEqtGroupElt.Count == 0) {
								mcga.m_Parent.RemoveChild (mcga);
								return true;
						}
				}
		
				return false;         
		}
        
		public static bool SimplifyOnlyAdd_LL (MthCardBase _parent, MthCardBase _mcb)
		{        
				// ce cas intervient quand il y a uniquement le petit add
				// dans le add, donc on peut passer ces cartes de levels supérieurs
				// dans la carte de level juste au dessus.
				if (_parent is MthCardGroupAdd) {
						// Splices the terms of the nested add group _mcb into _parent, flipping
						// each sign when the group was subtracted; for example, a - (b - c) gives
						// a, -b, +c.
						MthCardGroupAdd m2 = (MthCardGroupAdd)_parent;
						
						foreach (MthCardGroupBase.EqtGroupElt ege in m2.m_LEqtGroupElt) {
								// case of m2 > others
								if (ege.m_Value == _mcb && ege.m_Value is MthCardGroupAdd) {
										bool inverSign = !ege.m_Positiv;
										MthCardGroupAdd m3 = (MthCardGroupAdd)ege.m_Value;
										
										foreach (MthCardGroupBase.EqtGroupElt ege2 in m3.m_LEqtGroupElt) {
												// Calling Add and Remove on the list being
												// enumerated is only harmless because the method
												// returns straight afterwards, before the enumerator
												// advances.
												if (inverSign)
														m2.Add (ege2.m_Value, !ege2.m_Positiv, false);
												else
														m2.Add (ege2.m_Value, ege2.m_Positiv, false);
												
												// Each moved card's local position is set to its
												// global position.
												ege2.m_Value.m_WL2.x = ege2.m_Value.m_WG2.x;
												ege2.m_Value.m_WL2.y = ege2.m_Value.m_WG2.y;
										}
										
										m2.m_LEqtGroupElt.Remove (ege);
										return true;
								}
						}
				}
		
				return false;
		}
        
		public static bool SimplifyOnlyAdd (MthCardBase _mcb)
		{
				// Nodes flagged as not simplifiable are left as they are.
				if (!_mcb.m_CanSimplify)
						return false;
		
				if (_mcb is MthCardGroupAdd) {
						MthCardGroupAdd mcga = (MthCardGroupAdd)_mcb;
			
						if (mcga.m_LEqtGroupElt.Count == 1) {
								MthCardGroupBase.EqtGroupElt ege = mcga.m_LEqtGroupElt [0];
				
								// A single subtracted term is kept inside its group, because
								// unwrapping it would lose the sign; the parent must be a group
								// for the cast and the ReplaceChild call.
								if (ege.m_Positiv) {
										MthCardGroupBase mcgb = (MthCardGroupBase)(_mcb.m_Parent);
										mcgb.ReplaceChild (_mcb, ege.m_Value);
										return true;
								}
						}
				}
		
				return false;         
		}

		public static bool SimplifyAddAdd (MthCardBase _mcb)
		{
				bool found = false;

				if (_mcb is MthCardGroupAdd) {
						MthCardGroupAdd mcga = (MthCardGroupAdd)_mcb;
			
						bool bLoop = true;
			
						while (bLoop) {
								bLoop = false;
				
								foreach (MthCardGroupBase.EqtGroupElt ege in mcga.m_LEqtGroupElt) {
										if (ege.m_Value is MthCardGroupAdd) {
												MthCardGroupAdd mcga2 = ege.m_Value as MthCardGroupAdd;
												
												if (!mcga2.m_CanSimplify)
														continue;
						
												// The children are inserted right after the nested
												// group's position before the group is removed; for
												// example, [a, -(b + c), d] becomes [a, -b, -c, d].
												int index = mcga.m_LEqtGroupElt.IndexOf (ege);
						
												bLoop = true;
												found  = true;
												
												bool inverSign = !ege.m_Positiv;
						
												foreach (MthCardGroupBase.EqtGroupElt ege2 in mcga2.m_LEqtGroupElt) {
														if (inverSign)
																mcga.Add (ege2.m_Value, !ege2.m_Positiv, ++index);				
														else
																mcga.Add (ege2.m_Value, ege2.m_Positiv, ++index);
							
														ege2.m_Value.m_WL2.x = ege2.m_Value.m_WG2.x;
														ege2.m_Value.m_WL2.y = ege2.m_Value.m_WG2.y;
												}
						
												mcga.m_LEqtGroupElt.Remove (ege);
						
												// The list has changed, so the scan restarts from
												// the beginning until a pass finds no nested add
												// group.
												break;
										}
								}
						}
				}
				
				return found;
		}

		public static bool SimplifyOnlyMult (MthCardBase _mcb)
		{
				if (_mcb is MthCardGroupMult) {
						MthCardGroupMult mcgm = (MthCardGroupMult)_mcb;

			        // cas (- Card) convertit en Card seulement
						if (mcgm.m_LEqtGroupElt.Count == 1) {
								MthCardGroupBase.EqtGroupElt ege = mcgm.m_LEqtGroupElt [0];
								// Only a non-divided single-term product is unwrapped; it inherits
								// the group's position and zoom.
								if (ege.m_Positiv) {
										MthCardGroupBase mcgb = (MthCardGroupBase)(_mcb.m_Parent);
										ege.m_Value.m_WL2.x = _mcb.m_WL2.x;
										ege.m_Value.m_WL2.y = _mcb.m_WL2.y;
										ege.m_Value.m_ZL2 = _mcb.m_ZL2;
										mcgb.ReplaceChild (_mcb, ege.m_Value);
										return true;
								}
						}
				}
		
				return false;         
		}

		public static bool SimplifyMultMult (MthCardBase _mcb)
		{
				bool found = false;

				if (_mcb is MthCardGroupMult) {
						MthCardGroupMult mcgm = (MthCardGroupMult)_mcb;
			
						bool bLoop = true;
			
						while (bLoop) {
								bLoop = false;
				
								foreach (MthCardGroupBase.EqtGroupElt ege in mcgm.m_LEqtGroupElt) {
										if (ege.m_Value is MthCardGroupMult && ege.m_Value.m_CanSimplify) {
												bLoop = true;
												found  = true;

												bool inverSign = !ege.m_Positiv;
						
												MthCardGroupMult mcgm2 = (MthCardGroupMult)ege.m_Value;

												// Each child is placed at the nested group's index
												// plus its own index inside the nested group, and
												// its flag is inverted when the nested group is a
												// divided factor.
												int index_s = ege.m_Value.GetIndexInParent ();
						
												foreach (MthCardGroupBase.EqtGroupElt ege2 in mcgm2.m_LEqtGroupElt) {
							
														int index_d = ege2.m_Value.GetIndexInParent ();
														// ici on fait attention dans le cas où le groupe de multiplications reprend
														// toujours des élements avec des ()
														if (inverSign)
																mcgm.Add (ege2.m_Value, !ege2.m_Positiv, index_s + index_d);				
														else
																mcgm.Add (ege2.m_Value, ege2.m_Positiv, index_s + index_d);
												}
						
												mcgm.m_LEqtGroupElt.Remove (ege);
						
												break;
										}
								}
						}
				}
		
				return found;    
		}
        
		public static bool SimplifyAddNum (MthCardBase _mcb)
		{
				bool found = false;

				if (_mcb is MthCardGroupAdd) {
						MthCardGroupAdd mcga = (MthCardGroupAdd)_mcb;
			
						bool bLoop = true;
			
						MthCardGroupBase.EqtGroupElt eNum = null;
			
						while (bLoop) {
								bLoop = false;
								eNum = null;
				
								foreach (MthCardGroupBase.EqtGroupElt ege in mcga.m_LEqtGroupElt) {
										if (ege.m_Value is MthCardEltNum) {
						                    
												// The first number card found absorbs the later
												// ones: it adds a value whose flag matches its own
												// and subtracts one whose flag differs. For example,
												// [+3, a, -5] becomes [+(-2), a].
												if (eNum == null) {               
														eNum = ege;
												} else {
														bLoop = true;
														found  = true;
							
														MthCardEltNum mces_s = (MthCardEltNum)eNum.m_Value;
														MthCardEltNum mces_d = (MthCardEltNum)ege.m_Value;
							
														if (ege.m_Positiv == eNum.m_Positiv)
																mces_s.m_Value += mces_d.m_Value;
														else
																mces_s.m_Value -= mces_d.m_Value;
														
														mcga.m_LEqtGroupElt.Remove (ege);
														
														break;
												}
										}
								}
						}
				}
				
				return found;
		}
        
		public static bool ReorderMult (MthCardBase _mcb)
		{
				bool found = false;

				if (_mcb is MthCardGroupMult) {
						MthCardGroupMult mcgm = (MthCardGroupMult)_mcb;
			
						bool bLoop = true;
			
						int i = 0;
						int count = mcgm.m_LEqtGroupElt.Count;
			
						List<MthCardGroupBase.EqtGroupElt> lege = mcgm.m_LEqtGroupElt;

						while (bLoop) {
								bLoop = false;
				
								// Bubble passes move every unflagged element after the flagged
								// ones, keeping the order within each kind; for example, [a, /b,
								// c] becomes [a, c, /b].
								for (i=0; i<count-1; i++) {
										if (!lege [i].m_Positiv && lege [i + 1].m_Positiv) {
												bLoop = true;
												found  = true;
												MthCardGroupBase.EqtGroupElt ege_tmp = lege [i + 1];
												lege [i + 1] = lege [i];
												lege [i] = ege_tmp;
										}
								}
						}
				}
				
				return found;
		}

		public static bool DoAllSimplification (MthCardBase _mcb)
		{
				bool found = false;
		
				// Using |= means every rule runs, even after an earlier one succeeds; if
				// SimplifyOnlyAdd or SimplifyOnlyMult replaced _mcb in its parent, the later rules
				// act on the detached node.
				found = SimplifyOnlyAdd (_mcb);
				found |= SimplifyAddAdd (_mcb);
				found |= SimplifyOnlyMult (_mcb);
				found |= SimplifyMultMult (_mcb);
				found |= SimplifyOnlyBubble (_mcb);
				found |= ReorderMult (_mcb);
				found |= SimplifyEmptyCard (_mcb);
    	
				return found;
		}
		
		public static void DoAllSimplificationRecursiv (MthCardLine _mcl)
		{
				// Both sides are flattened first and then simplified recursively; a side that is
				// not an add group is skipped.
				SimplifyAddAdd (_mcl.m_LeftSide as MthCardGroupAdd);
				if (_mcl.m_LeftSide is MthCardGroupAdd)
						DoAllSimplificationRecursiv (_mcl.m_LeftSide as MthCardGroupAdd);
		
				SimplifyAddAdd (_mcl.m_RightSide as MthCardGroupAdd);
				if (_mcl.m_RightSide is MthCardGroupAdd)
						DoAllSimplificationRecursiv (_mcl.m_RightSide as MthCardGroupAdd);
		}

		public static bool DoAllSimplificationRecursiv (MthCardGroupBase _mcgb)
		{
				bool boucle = true;
				bool found = false;
				
				while (boucle) {
						boucle = false;
		
						// After any change the loop restarts from the first child, since the
						// change may have replaced or removed the element being enumerated.
						// Children are only descended into when no rule changed them.
						foreach (MthCardGroupBase.EqtGroupElt ege in _mcgb.m_LEqtGroupElt) {
								if (DoAllSimplification (ege.m_Value)) {
										boucle = true;
										found = true;
										break;
								} else if (ege.m_Value.IsAGroup ()) {
										if (DoAllSimplificationRecursiv ((MthCardGroupBase)ege.m_Value)) {
												boucle = true;
												found = true;
												break;
										}
								}
						}
				}
				
				return found;
		}

		public static void SetChildTo0 (MthCardBase _mcb)
		{
				// Together with SetLocalTo0, this alternates levels: called on a group, it zeros
				// the local positions of descendants at depths 1, 3, 5 and so on.
				if (_mcb.IsAGroup ()) {
						MthCardGroupBase mcgb = (MthCardGroupBase)_mcb;

						foreach (MthCardGroupBase.EqtGroupElt ege in mcgb.m_LEqtGroupElt) {
								ege.m_Value.m_WL2.x = 0;
								ege.m_Value.m_WL2.y = 0;
								SetLocalTo0 (ege.m_Value);
						}
				}
		}
       
		public static void SetLocalTo0 (MthCardBase _Board)
		{
				// Zeros nothing itself, so called on a board it reaches descendants at depths 2, 4
				// and so on.
				if (_Board.IsAGroup ()) {
						MthCardGroupBase mcgb = (MthCardGroupBase)_Board;

						foreach (MthCardGroupBase.EqtGroupElt ege in mcgb.m_LEqtGroupElt) {
								SetChildTo0 (ege.m_Value);
						}
				}
		}

		public static MthCardGroupBase Developp (MthCardGroupBase _mcgm)
		{
				bool bLoop = true;
	
				// Working on a clone leaves the caller's group untouched.
				MthCardGroupBase mcga = (MthCardGroupBase)_mcgm.Clone ();
	
				DoAllSimplificationRecursiv (mcga);
	
				while (bLoop) {
						bLoop = false;
						// Each step returns either the same group edited in place or a new add
						// group, which then becomes the working group; a null return ends the
						// loop.
						MthCardGroupBase mcgm_t = DeveloppOneStep (mcga);
						if (mcgm_t != null) {
								bLoop = true;
								SimplifyAddAdd (mcgm_t);
								DoAllSimplificationRecursiv (mcgm_t);
								mcga = mcgm_t;
						}
				}
	    
				return mcga;
		}
    
		// retourne null si il n'y a plus de () a enlever
		public static MthCardGroupBase DeveloppOneStep (MthCardGroupBase _mcgm)
		{   
				// Works depth-first: the first non-divided product child that can be expanded is
				// replaced in place and the group returned. Only when none can is the group itself
				// expanded, and a group that is not a product gives null through the cast.
				for (int i=0; i<_mcgm.m_LEqtGroupElt.Count; i++) {
						if (_mcgm.m_LEqtGroupElt [i].m_Positiv) {
								if (_mcgm.m_LEqtGroupElt [i].m_Value is MthCardGroupMult) {
										MthCardGroupBase mcgm_r = DeveloppOneStep ((MthCardGroupBase)_mcgm.m_LEqtGroupElt [i].m_Value);
										if (mcgm_r != null) {
												_mcgm.ReplaceChild (_mcgm.m_LEqtGroupElt [i].m_Value, mcgm_r);
												return _mcgm;
										}
								}
						}       
				}
        
				MthCardGroupAdd mcgm_L0 = DeveloppOneStep_L0 (_mcgm as MthCardGroupMult);
				if (mcgm_L0 != null)
						return mcgm_L0;
        
				return null;
		}

		// gere la multiplication d'une somme par un produit
		public static MthCardGroupAdd DeveloppOneStep_L0 (MthCardGroupMult _mcgm)
		{
				if (_mcgm == null)
						return null;
	
				MthCardGroupAdd mcga = null;
	
				for (int i=0; i<_mcgm.m_LEqtGroupElt.Count; i++) {
						// The loop does not stop at a match, so the last non-divided sum with more
						// than one term is the one chosen.
						if (_mcgm.m_LEqtGroupElt [i].m_Positiv && _mcgm.m_LEqtGroupElt [i].m_Value is MthCardGroupAdd && (_mcgm.m_LEqtGroupElt [i].m_Value as MthCardGroupAdd).m_LEqtGroupElt.Count > 1) {
								mcga = _mcgm.m_LEqtGroupElt [i].m_Value as MthCardGroupAdd;
						}
				}
	
				if (mcga == null)
						return null;

				MthCardGroupAdd mcga_r = new MthCardGroupAdd ();
				// Builds one product per term of the sum: the other factors are cloned with their
				// flags, and the term is cloned in the sum's place, wrapped as (-1 · term) when
				// subtracted. For example, 2·(a - b) gives 2·a + 2·(-1·b).
				for (int i=0; i<mcga.m_LEqtGroupElt.Count; i++) {
						MthCardGroupMult mcgm_r = new MthCardGroupMult ();
						for (int j=0; j<_mcgm.m_LEqtGroupElt.Count; j++) {
								if (_mcgm.m_LEqtGroupElt [j].m_Value != mcga) {
										mcgm_r.Add (_mcgm.m_LEqtGroupElt [j].m_Value.Clone (), _mcgm.m_LEqtGroupElt [j].m_Positiv, false);
								} else if (mcga.m_LEqtGroupElt [i].m_Positiv) {
										mcgm_r.Add (mcga.m_LEqtGroupElt [i].m_Value.Clone ());
								} else {
										MthCardGroupMult mcgmNEG = new MthCardGroupMult ();
										// The -1 card takes the level prototype's preferred card
										// type.
										mcgmNEG.Add (new MthCardEltNum (-1, MthLevelInst.m_Instance.m_Pto.GetPreferedCardType ()));
										mcgmNEG.Add (mcga.m_LEqtGroupElt [i].m_Value.Clone ());
										mcgm_r.Add (mcgmNEG);
								}
						}
						mcga_r.Add (mcgm_r);
				}
		
				return mcga_r;
		}
}
