/*
 * Removes a card from either board side, but only while the static flag is on. A click destroys
 * one card through the base helper, which counts a move, plays an animation and may respawn a
 * zero. ApplyRule does the same for each listed card, or when forced destroys each card at once,
 * and then queues a single board refresh.
 */
using System.Collections.Generic;
using UnityEngine;


public class RlRuleCardDestruction : RlRuleBase
{
    public static bool m_CardDestructionActivated = false;
    public RlRuleCardDestruction()
    {
    }

    public override bool CanExecute(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        //Cards could be destruct just if the level proposes it.
        if (MthLevelFunc.CardIsOnLeftBoard(_Card) || MthLevelFunc.CardIsOnRightBoard(_Card))
        {
            // Cards on neither board side are refused whatever the flag says.
            return m_CardDestructionActivated;
        }
        else
            return false;
    }


    public override void ExecuteClic(MouseUtil.Evt _Evt, MthCardBase _Card)
    {
        DestroyOrRespawn(_Card);
    }

    public override List<MthCardLine> ApplyRule(MthCardLine _eqt, List<MthCardBase> _LCard, bool _ForcedAction = false)
    {
        foreach (var card in _LCard)
        {
            if (!_ForcedAction)
            {
                DestroyOrRespawn(card);
            }
            else
            {
                // The forced path registers the destroy action and runs DoAction directly. Removal
                // happens at once, with no kill animation, no move counted and no zero respawn.
                ActionCardDestroy actionToKill = new ActionCardDestroy(card);

                StartAction(actionToKill);
                actionToKill.DoAction();
            }
        
        }
        // One refresh covers the whole batch and is queued after every destruction; the method
        // always returns null.
        StartAction(new ActionRefreshBoard());
        return null;
    }
}
