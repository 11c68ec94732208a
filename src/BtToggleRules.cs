/*
 * A toggle labelled with a rule's name that flips the rule's m_IsActive on each press.
 */
using UnityEngine;

public class BtToggleRules : BtToggle {
    public RlRuleBase m_RuleToggled;
    public BtToggleRules(RlRuleBase _rule):base(_rule.m_Name, _rule.m_IsActive)
    {
        m_RuleToggled = _rule;
        InputDown += () => { m_RuleToggled.m_IsActive = !m_RuleToggled.m_IsActive; };
    }
}
