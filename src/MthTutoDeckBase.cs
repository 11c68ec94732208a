/*
 * Shared base for deck tutorials that lays out three string cards and a phantom copy of the deck
 * card, ready to draw. StartAction must run before DrawCards, because the cards are created there.
 */
using UnityEngine;

public class MthTutoDeckBase : MthTutoBase
{
	public MthTutoDeckBase()
	{
		// Center moved left by half a card width; with a card size of 100 it lies 50 units left of
		// m_Center.
		this.m_CenterLeft = this.m_Center - new Vector2(PrefMgr.m_CardSize / 2f, 0f);
	}

	public override void StartAction()
	{
		base.StartAction();
		this.m_Card = new MthCardEltStr("a", MthCardPto.CardType.Pokemon);
		this.m_Card2 = new MthCardEltStr("b", MthCardPto.CardType.Pokemon);
		this.m_CardDeck = new MthCardEltStr("c", MthCardPto.CardType.Pokemon);
		MthCardBase card = this.m_Card;
		// Spread the two cards apart, 100 units each side, with the second slightly lower, and put
		// the deck card 200 units down.
		card.m_WL2.x = card.m_WL2.x - 100f;
		MthCardBase card2 = this.m_Card2;
		card2.m_WL2.x = card2.m_WL2.x + 100f;
		MthCardBase card3 = this.m_Card2;
		card3.m_WL2.y = card3.m_WL2.y + 10f;
		MthCardBase cardDeck = this.m_CardDeck;
		cardDeck.m_WL2.y = cardDeck.m_WL2.y + 200f;
		// The phantom clone keeps the deck card's position, so it stays at the deck spot when the
		// deck card moves.
		this.m_CardDeck2 = this.m_CardDeck.Clone();
		this.m_CardDeck2.m_IsPhantom = true;
	}

	public void DrawCards()
	{
		this.m_Card.DrawCard();
		this.m_Card2.DrawCard();
		// The phantom is drawn before the real deck card, so the real card is painted over it.
		this.m_CardDeck2.DrawCard();
		this.m_CardDeck.DrawCard();
	}

	public MthCardBase m_Card;

	public MthCardBase m_Card2;

	public MthCardBase m_CardDeck;

	public MthCardBase m_CardDeck2;

	public ActionCardGoTo m_agt;

	public Vector2 m_CenterLeft;

	public float m_Speed = 70f;
}
