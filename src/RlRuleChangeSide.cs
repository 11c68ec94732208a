/*
 * Moves a term of the equation from one board side to the other and negates it, as a drag rule.
 * CanExecute records the origin side and the top-level term being dragged, and ExecuteDragStart
 * records the start card. Each drag move previews the sign change when the pointer enters the
 * other side and undoes it when the pointer comes back. A drop on the other side either merges
 * into a matching term through the snapping path or places an inverted clone there. Both paths end
 * in CreateFinalActionChangeSide, which removes the original term. m_IsFromLeftBoard stays fixed
 * for the whole drag, while m_IsInLeftBoard follows the pointer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RlRuleChangeSide : RlRuleBase
{
	/// <summary>
	/// Card under the snap highlight; set in the second pass and cleared when the pointer moves off
	/// it or the drag ends.
	/// </summary>
	private MthCardBase m_CardSnapped;
	/// <summary>
	/// The card's multiplication-group parent when it has one, otherwise the card itself; the NAddN
	/// subtraction, the zero respawn position and the turn scale reset all use it.
	/// </summary>
	private MthCardBase m_CardStart;
	/// <summary>
	/// The -1 factor shown while the dragged term is previewed on the other side; null when the
	/// sign is shown by turning a card instead.
	/// </summary>
	private MthCardEltNum m_CardMinus1;
	/// <summary>
	/// Card turned to show the sign during the crossing preview; null when a -1 factor is used
	/// instead.
	/// </summary>
	private MthCardEltStr m_CardToTurn;
	private MthCardGroupAdd m_Board;
	private ActionCardTurn m_ActionCardTurn;
	private MthCardBase m_DraggedCard;
	private bool m_IsFromLeftBoard;
	private bool m_IsInLeftBoard;
	/// <summary>
	/// When true, string cards are negated by turning them and number cards get a -1 factor; when
	/// false it is the other way round.
	/// </summary>
	private bool m_CanInverseCardStr = true;
	/// <summary>
	/// Half a card, used both as the nearest-card search radius and as the distance cutoff for
	/// snapping.
	/// </summary>
	private float m_SnappingRadius = PrefMgr.m_CardSize / 2f;
	public override bool CanExecute(MouseUtil.Evt _Evt, MthCardBase _Card)
	{
		if (_Card == null)
		{
			return false;
		}
		// Cleared before the checks so that a rejected card does not keep the previous drag's
		// term.
		this.m_DraggedCard = null;
		if (_Card is MthCardEltStr && ((MthCardEltStr)_Card).m_StrValue == "0")
		{
			return false;
		}
		if (MthLevelFunc.CardIsOnLeftBoard(_Card))
		{
			this.m_Board = (MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_LeftSide;
			this.m_IsFromLeftBoard = true;
			this.m_IsInLeftBoard = true;
			// The rule acts on the picked card's top-level ancestor on the board, which is not
			// necessarily the card that was picked.
			this.m_DraggedCard = this.GetDraggedCardOnBoard(_Card);
			return true;
		}
		if (MthLevelFunc.CardIsOnRightBoard(_Card))
		{
			this.m_Board = (MthCardGroupAdd)MthLevelInst.m_Instance.GetEqtLine().m_RightSide;
			this.m_IsFromLeftBoard = false;
			this.m_IsInLeftBoard = false;
			this.m_DraggedCard = this.GetDraggedCardOnBoard(_Card);
			return true;
		}
		return false;
	}
	public override void ExecuteDragStart(MouseUtil.Evt _Evt, MthCardBase _Card)
	{
		if (_Card.m_Parent is MthCardGroupMult)
		{
			this.m_CardStart = _Card.m_Parent;
		}
		else
		{
			this.m_CardStart = _Card;
		}
		this.m_CardSnapped = null;
	}
	private void CreateMinus1Card(MthCardBase _cardDrag)
	{
		// The -1 card takes the dragged card's two scales so that the two cards match in size.
		this.m_CardMinus1 = new MthCardEltNum(-1f, RlRuleMgr.GetPreferedCardType());
		this.m_CardMinus1.m_ZL2 = _cardDrag.m_ZL2;
		this.m_CardMinus1.m_ZG2 = _cardDrag.m_ZG2;
	}
	private MthCardBase GetDraggedCardOnBoard(MthCardBase _CardDrag)
	{
		MthCardBase boardCard = _CardDrag;
		if (!MthLevelFunc.CardIsOnTopOfBoard(boardCard))
		{
			boardCard = MthLevelFunc.GetParentOnBoard(boardCard);
		}
		return boardCard;
	}
	private MthCardGroupMult CreateInverseGroup(MthCardBase _card)
	{
		// An existing -1 preview card is reused; a caller that needs a fresh one must null
		// m_CardMinus1 first, as ExecuteDragEnd does.
		if (this.m_CardMinus1 == null)
		{
			this.CreateMinus1Card(_card);
		}
		MthCardGroupMult mthCardGroupMult = new MthCardGroupMult();
		mthCardGroupMult.Add(this.m_CardMinus1);
		mthCardGroupMult.Add(_card);
		mthCardGroupMult.m_WL2 = _card.m_WL2;
		// The group takes the card's local rect, then shifts left by one card width times the
		// group's scale, so the card keeps its place and -1 sits to its left; with a card size of
		// 100 and a scale of 1, x moves 100 to the left.
		mthCardGroupMult.m_WL2.x = mthCardGroupMult.m_WL2.x - PrefMgr.m_CardSize * mthCardGroupMult.m_ZG2.x;
		return mthCardGroupMult;
	}
	public override bool ExecuteDragMoveFirstPass(MouseUtil.Evt _Evt, ref RlRuleBase.TargetInfo _TargetInfo)
	{
		Vector2 pos = _Evt.m_Pos;
		// Each flag is true only on the move where the pointer enters the other board half; the
		// side flag is updated right after, so a crossing fires only once.
		bool crossedToRight = this.m_IsInLeftBoard && MthBoard.m_Instance.IsInBoardRight(pos);
		bool crossedToLeft = !this.m_IsInLeftBoard && MthBoard.m_Instance.IsInBoardLeft(pos);
		if (crossedToRight)
		{
			this.m_IsInLeftBoard = false;
		}
		else
		{
			if (crossedToLeft)
			{
				this.m_IsInLeftBoard = true;
			}
		}
		if (crossedToRight || crossedToLeft)
		{
			MthCardBase cardDrag = RlRuleMgr.m_Inst.m_CardDrag;
			// True when this move leaves the origin side, false when it comes back to it.
			bool leftOrigin = (crossedToRight && this.m_IsFromLeftBoard) || (crossedToLeft && !this.m_IsFromLeftBoard);
			// A numeric zero gets no sign preview and claims no snap target on this move, even
			// though the side flag has already changed.
			if (cardDrag is MthCardEltNum && (cardDrag as MthCardEltNum).m_Value == 0f)
			{
				return false;
			}
			if (leftOrigin)
			{
				this.m_CardMinus1 = null;
				this.m_CardToTurn = null;
				MthCardGroupMult mthCardGroupMult = null;
				if (cardDrag is MthCardGroupMult)
				{
					mthCardGroupMult = (cardDrag as MthCardGroupMult);
					// Picks the positive numeric factor to turn, unwrapping capsules. A 1 wins at
					// once, a -1 replaces any earlier pick, and otherwise the first number is
					// kept: 2·5·x gives 2, 2·(-1)·x gives -1, and 2·1·(-1) gives 1.
					using (List<MthCardGroupBase.EqtGroupElt>.Enumerator enumerator = mthCardGroupMult.m_LEqtGroupElt.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							MthCardGroupBase.EqtGroupElt eqtGroupElt = enumerator.Current;
							if (!eqtGroupElt.m_Positiv)
							{
								continue;
							}
							else
							{
								MthCardEltNum numFactor = null;
								MthCardCapsule mthCardCapsule = eqtGroupElt.m_Value as MthCardCapsule;
								if (mthCardCapsule != null)
								{
									numFactor = (mthCardCapsule.m_Card as MthCardEltNum);
								}
								if (numFactor == null)
								{
									numFactor = (eqtGroupElt.m_Value as MthCardEltNum);
								}
								if (numFactor != null)
								{
									if (numFactor.m_Value == 1f)
									{
										this.m_CardToTurn = numFactor;
										break;
									}
									else
									{
										if (numFactor.m_Value == -1f)
										{
											this.m_CardToTurn = numFactor;
										}
										else
										{
											if (this.m_CardToTurn == null)
											{
												this.m_CardToTurn = numFactor;
											}
										}
									}
								}
							}
						}
					}
					if (this.m_CardToTurn != null)
					{
						// An unfinished turn from an earlier crossing is cancelled before a new
						// one is stored in the same field.
						if (this.m_ActionCardTurn != null && !this.m_ActionCardTurn.m_IsActionFinished)
						{
							this.m_ActionCardTurn.CancelAction();
						}
						this.m_ActionCardTurn = new ActionCardTurn(this.m_CardToTurn, 0.5f);
						base.StartAction(this.m_ActionCardTurn);
					}
					else
					{
						// With no numeric factor in the group, a -1 is inserted as its first
						// positive entry and parented to it.
						this.CreateMinus1Card(cardDrag);
						mthCardGroupMult.m_LEqtGroupElt.Insert(0, new MthCardGroupBase.EqtGroupElt(true, this.m_CardMinus1));
						this.m_CardMinus1.m_Parent = mthCardGroupMult;
					}
				}
				else
				{
					if (this.m_CanInverseCardStr)
					{
						MthCardEltStr mthCardEltStr = cardDrag as MthCardEltStr;
						if (mthCardEltStr != null)
						{
							this.m_CardToTurn = mthCardEltStr;
							this.m_ActionCardTurn = new ActionCardTurn(this.m_CardToTurn, 0.5f);
							base.StartAction(this.m_ActionCardTurn);
						}
						else
						{
							mthCardGroupMult = this.CreateInverseGroup(cardDrag);
						}
					}
					else
					{
						MthCardEltNum mthCardEltNum = cardDrag as MthCardEltNum;
						if (mthCardEltNum != null)
						{
							this.m_CardToTurn = mthCardEltNum;
							this.m_ActionCardTurn = new ActionCardTurn(this.m_CardToTurn, 0.5f);
							base.StartAction(this.m_ActionCardTurn);
						}
						else
						{
							mthCardGroupMult = this.CreateInverseGroup(cardDrag);
						}
					}
				}
				// When no card is turned, the sign comes from the -1 card, which slides in from
				// the left.
				if (this.m_CardToTurn == null)
				{
					this.m_CardMinus1.m_PercentMvtBehindX = 1f;
					base.StartAction(new ActionAnimAppears1(this.m_CardMinus1, ActionAnimAppears1.Direction.Left, 0.25f, false, true));
				}
				// A new wrapping group, or the dragged group itself after the insert, becomes the
				// manager's dragged card, and the previous dragged card is removed from
				// m_LCardInde.
				if (mthCardGroupMult != null)
				{
					MthLevelInst.m_Instance.m_LCardInde.Remove(RlRuleMgr.m_Inst.m_CardDrag);
					RlRuleMgr.m_Inst.m_CardDrag = mthCardGroupMult;
				}
			}
			else
			{
				// Coming back to the origin side undoes the preview: the -1 slides out to the
				// right and is destroyed, or the turned card is turned again unless
				// CheckActionTurnDone settled it first.
				if (this.m_CardMinus1 != null)
				{
					ActionSerie actionSerie = new ActionSerie();
					ActionParallel actionParallel = new ActionParallel();
					actionParallel.AddAction(new ActionAnimKill1(this.m_CardMinus1, ActionAnimKill1.Direction.Right, 0.25f));
					actionSerie.AddAction(actionParallel);
					actionSerie.AddAction(new ActionCardDestroy(this.m_CardMinus1));
					base.StartAction(actionSerie);
				}
				else
				{
					if (this.m_CardToTurn != null && this.CheckActionTurnDone())
					{
						base.StartAction(new ActionCardTurn(this.m_CardToTurn, 0.5f));
					}
				}
			}
			base.StartAction(ActionPlaySound.CreatePlaySoundDefault("Sons/SndEff_T_TurnInMult"));
		}
		// A snap target must be the nearest top-level card within half a card, of exactly the
		// dragged term's runtime type, on the side opposite the origin, and either a number or
		// equal in value to the dragged term.
		MthCardBase nearestCard = MthLevelInst.m_Instance.FindNearestCardAtPos(pos, this.m_SnappingRadius);
		if (nearestCard != null && MthLevelFunc.CardIsOnTopOfBoard(nearestCard) && TypeEqualsUtil.Equals(nearestCard.GetType(), this.m_DraggedCard.GetType()))
		{
			if (this.m_IsFromLeftBoard != MthLevelFunc.CardIsOnLeftBoard(nearestCard) && (nearestCard is MthCardEltNum || nearestCard.IsSameValue(this.m_DraggedCard)))
			{
				float dist = GeometryUtil.DistToRect(nearestCard.m_WG2, pos);
				// The candidate claims the target only if it is closer than any candidate recorded
				// so far, and it sets priority 10 when it does.
				if (dist < _TargetInfo.DistMin && dist < this.m_SnappingRadius)
				{
					_TargetInfo.m_IsGauffre = false;
					_TargetInfo.m_Card = nearestCard;
					_TargetInfo.DistMin = dist;
					_TargetInfo.Priority = 10f;
					return true;
				}
			}
		}
		return false;
	}
	public override void ExecuteDragMoveSecondPass(MouseUtil.Evt _Evt, RlRuleBase.TargetInfo _TargetInfo)
	{
		if (!_TargetInfo.m_IsGauffre)
		{
			if (_TargetInfo.m_Card != null)
			{
				this.m_CardSnapped = _TargetInfo.m_Card;
				this.m_CardSnapped.m_IsSnapSelected = true;
			}
		}
		else
		{
			this.m_CardSnapped = null;
		}
	}
	public override void ExecuteSnappingDragMove(MouseUtil.Evt _Evt)
	{
		Vector2 pos = _Evt.m_Pos;
		MthCardBase nearestCard = MthLevelInst.m_Instance.FindNearestCardAtPos(pos, this.m_SnappingRadius);
		// While the same card stays nearest nothing changes; otherwise the highlight and the
		// manager's snapped rule are cleared.
		if (nearestCard == this.m_CardSnapped)
		{
			return;
		}
		if (this.m_CardSnapped != null)
		{
			this.m_CardSnapped.m_IsSnapSelected = false;
		}
		RlRuleMgr.m_Inst.SnappedRule = null;
	}
	public override bool ExecuteSnappingDragEnd(MouseUtil.Evt _Evt, MthCardBase _Card)
	{
		if (this.m_CardSnapped != null)
		{
			this.m_CardSnapped.m_IsSnapSelected = false;
		}
		RlRuleMgr.m_Inst.SnappedRule = null;
		// Equal values take precedence, so x dropped on x across the sides gives 0; two numbers
		// with different values combine instead.
		bool isSameValue = _Card != null && _Card.IsSameValue(this.m_DraggedCard);
		bool bothNumbers = _Card != null && _Card is MthCardEltNum && this.m_DraggedCard is MthCardEltNum;
		if ((isSameValue || bothNumbers) && MthLevelFunc.CardIsOnLeftBoard(_Card) != this.m_IsFromLeftBoard)
		{
			if (isSameValue)
			{
				this.CreateFinalActionNMinN(_Card);
			}
			else
			{
				this.CreateFinalActionNAddN(_Card);
			}
			this.CreateFinalActionChangeSide();
			return true;
		}
		// Drops that do not qualify fall back to the plain move to the other side.
		return this.ExecuteDragEnd(_Evt, _Card);
	}
	private void CreateFinalActionNAddN(MthCardBase _Card)
	{
		MthCardEltNum snappedNum = (MthCardEltNum)_Card;
		MthCardEltNum startNum = (MthCardEltNum)this.m_CardStart;
		// Moving n across the sides subtracts it, so the snapped number becomes its value minus
		// the start number: 3 dropped onto 5 gives 2, and -2 dropped onto 5 gives 7.
		MthCardEltNum newCard = new MthCardEltNum(snappedNum.m_Value - startNum.m_Value, RlRuleMgr.GetPreferedCardType());
		ActionSerie actionSerie = new ActionSerie();
		if (MthLevelFunc.IsCardInBubble(_Card))
		{
			actionSerie.AddAction(new ActionCardReplace(_Card, newCard));
		}
		else
		{
			actionSerie.AddAction(new ActionCardReplaceOnBoard(newCard, _Card));
		}
		base.StartAction(actionSerie);
		base.StartAction(ActionPlaySound.CreatePlaySoundDefault("Sons/SndEff_A_NaddN"));
		MthLevelInst.AddAMove();
	}
	private void CreateFinalActionNMinN(MthCardBase _Card)
	{
		ActionSerie actionSerie = new ActionSerie();
		Vector2 globalPos = _Card.GetGlobalPos();
		// x and x on opposite sides cancel, so the snapped card becomes 0 and a puff plays at its
		// former position.
		MthCardEltNum newCard = new MthCardEltNum(0f, RlRuleMgr.GetPreferedCardType());
		if (MthLevelFunc.IsCardInBubble(_Card))
		{
			actionSerie.AddAction(new ActionCardReplace(_Card, newCard));
		}
		else
		{
			actionSerie.AddAction(new ActionCardReplaceOnBoard(newCard, _Card));
		}
		actionSerie.AddAction(new ActionAnimPouf(globalPos, _Card.m_ZG2, 0.5f));
		base.StartAction(ActionPlaySound.CreatePlaySoundDefault("Sons/SndEff_A_XmXTo0"));
		base.StartAction(actionSerie);
		MthLevelInst.AddAMove();
	}
	private bool CheckActionTurnDone()
	{
		// Settles a turn animation that is still running: the turned card's scale is restored from
		// the start card and the action's capsule is destroyed. If the card had not turned yet, it
		// is turned at once and false is returned. Otherwise true is returned, including when no
		// turn is pending.
		if (this.m_ActionCardTurn != null && this.m_CardStart != null && !this.m_ActionCardTurn.m_IsActionFinished)
		{
			this.m_CardToTurn.m_ZL2 = this.m_CardStart.m_ZL2;
			if (this.m_ActionCardTurn.m_Capsule != null)
			{
				this.m_ActionCardTurn.m_Capsule.Destroy();
			}
			if (!this.m_ActionCardTurn.m_IsCardTurned)
			{
				this.m_CardToTurn.Turn();
				return false;
			}
		}
		return true;
	}
	private void CreateFinalActionChangeSide()
	{
		ActionParallel ap = new ActionParallel();
		this.CreateFinalActionChangeSide(ref ap);
	}
	private void CreateFinalActionChangeSide(ref ActionParallel _ap)
	{
		ActionSerie actionSerie = new ActionSerie();
		// The dragged term's removal joins whatever the caller already put in _ap, and the whole
		// set runs as one series that counts as one move.
		_ap.AddAction(new ActionCardDestroy(this.m_DraggedCard));
		// When the dragged term was the origin side's only term, a hidden 0 is added where it
		// started and shown after the respawn effect, so that side is not left empty.
		if (this.m_Board.Count() == 1)
		{
			Vector2 globalPos = this.m_CardStart.GetGlobalPos();
			MthCardEltNum zeroCard = new MthCardEltNum(0f, RlRuleMgr.GetPreferedCardType());
			zeroCard.m_ShowCard = false;
			ActionCardAddToBoard addZero = new ActionCardAddToBoard(zeroCard, globalPos, this.m_IsFromLeftBoard);
			ActionSerie respawnSerie = new ActionSerie();
			respawnSerie.AddAction(addZero);
			respawnSerie.AddAction(new ActionAnimRespawn0(globalPos, Vector2.one));
			respawnSerie.AddAction(new ActionCardShow(zeroCard, true));
			_ap.AddAction(respawnSerie);
		}
		actionSerie.AddAction(_ap);
		base.StartAction(actionSerie);
		MthLevelInst.AddAMove();
	}
	public override bool ExecuteDragEnd(MouseUtil.Evt _Evt, MthCardBase _Card)
	{
		// Only a drop on the side opposite the origin moves the term; otherwise the rule declines.
		if (this.m_IsFromLeftBoard && !this.m_IsInLeftBoard || (!this.m_IsFromLeftBoard && this.m_IsInLeftBoard))
		{
			// Settles any running preview turn before the term is cloned.
			this.CheckActionTurnDone();
			Vector2 pos = _Evt.m_Pos;
			MthCardBase newCard = this.m_DraggedCard.CloneFromCardDrag();
			newCard.ShowCard(true);
			// The clone is negated by the same rules as the preview, except that capsule factors
			// are not unwrapped; if nothing can be turned, it is wrapped with a fresh -1.
			bool needInverse = true;
			if (this.m_CanInverseCardStr)
			{
				MthCardEltStr mthCardEltStr = newCard as MthCardEltStr;
				if (mthCardEltStr != null)
				{
					mthCardEltStr.Turn();
					needInverse = false;
				}
			}
			else
			{
				MthCardEltNum mthCardEltNum = newCard as MthCardEltNum;
				if (mthCardEltNum != null)
				{
					mthCardEltNum.Turn();
					needInverse = false;
				}
			}
			if (needInverse && newCard is MthCardGroupMult)
			{
				MthCardBase factorToTurn = null;
				MthCardGroupMult mthCardGroupMult = newCard as MthCardGroupMult;
				using (List<MthCardGroupBase.EqtGroupElt>.Enumerator enumerator = mthCardGroupMult.m_LEqtGroupElt.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						MthCardGroupBase.EqtGroupElt eqtGroupElt = enumerator.Current;
						if (eqtGroupElt.m_Positiv)
						{
							MthCardEltNum numFactor = eqtGroupElt.m_Value as MthCardEltNum;
							if (numFactor != null)
							{
								if (numFactor.m_Value == 1f)
								{
									factorToTurn = numFactor;
									break;
								}
								else
								{
									if (numFactor.m_Value == -1f)
									{
										factorToTurn = numFactor;
									}
									else
									{
										if (factorToTurn == null)
										{
											factorToTurn = numFactor;
										}
									}
								}
							}
						}
					}
				}
				if (factorToTurn != null)
				{
					needInverse = false;
					factorToTurn.Turn();
				}
			}
			if (needInverse)
			{
				this.m_CardMinus1 = null;
				newCard = this.CreateInverseGroup(newCard);
			}
			// Centres the new card on the pointer, corrected by half of its card offset.
			pos.x = pos.x - newCard.m_WG2.width / 2f + newCard.m_DecalCardX / 2;
			pos.y = pos.y - newCard.m_WG2.height / 2f + newCard.m_DecalCardY / 2;
			ActionParallel actionParallel = new ActionParallel();
			actionParallel.AddAction(ActionPlaySound.CreatePlaySoundDefault("Sons/SndEff_D_DeckToAdd"));
			actionParallel.AddAction(new ActionCardAddToBoard(newCard, pos, this.m_IsInLeftBoard));
			this.CreateFinalActionChangeSide(ref actionParallel);
			return true;
		}
		return false;
	}
}
