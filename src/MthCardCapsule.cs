using UnityEngine;

/// <summary>
/// Permet d'enrober une carte pour pouvoir utiliser ses fonctions sans prendre en compte sa variable m_CanSimplify.
/// </summary>
public class MthCardCapsule : MthCardBase {
    /// <summary>
    /// La carte que l'on capsule.
    /// </summary>
    public MthCardBase m_Card;
    /// <summary>
    /// Constructeur du capsuleur.
    /// Récupère les informations graphiques de la carte.
    /// Remplace la carte en cours dans son parent.
    /// </summary>
    /// <param name="_Card">La carte que l'on veut enrober.</param>
    public MthCardCapsule(MthCardBase _Card) {
        // The cast throws if the parent exists but is not a group.
        MthCardGroupBase mcard = (MthCardGroupBase)_Card.m_Parent;
        if (mcard != null) {
            // The capsule takes the card's slot in its parent before adopting the card, so the
            // parent never holds both.
            mcard.ReplaceChild(_Card, this);
        }
        else {
            _Card.m_Parent = this;
        }
        m_Card = _Card;
        m_Card.m_Parent = this;
        CopyGraphicInfo(m_Card);
        // The wrapped card is reset to origin and zoom 1 because the capsule now carries its
        // position and zoom; Destroy copies them back.
        m_Card.m_WL2.x = 0;
        m_Card.m_WL2.y = 0;
        m_Card.m_ZL2.x = 1;
        m_Card.m_ZL2.y = 1;
    }
    /// <summary>
    /// Enlève l'enrobage, remet la carte dans son parent.
    /// </summary>
    public void Destroy() {
        m_Card.m_WL2.x = m_WL2.x;
        m_Card.m_WL2.y = m_WL2.y;
        m_Card.m_ZL2.x = m_ZL2.x;
        m_Card.m_ZL2.y = m_ZL2.y;
        // Without a parent the card keeps the capsule as its m_Parent after unwrapping.
        if (m_Parent != null) {
            m_Parent.ReplaceChild(this, m_Card);
        }
    }
    /// <summary>
    /// Redefinition de la fonction DrawShadow pour qu'elle utilise la fonction de la carte appelle le CanSimplify.
    /// </summary>
    public override void DrawShadow() {
        if (m_ShowCard) {
            m_Card.DrawShadow();
        }
    }
    /// <summary>
    /// Redefinition de la fonction DrawCardOnly pour qu'elle utilise la fonction de la carte appelle le CanSimplify.
    /// </summary>
    public override void DrawCardOnly() {
        if (m_ShowCard) {
            m_Card.DrawCardOnly();
        }
    }
    /// <summary>
    /// Redefinition de la fonction DrawCard pour qu'elle utilise la fonction de la carte appelle le CanSimplify.
    /// </summary>
    public override void DrawCard() {
        if (m_ShowCard) {
            m_Card.DrawCard();
        }
    }
    /// <summary>
    /// Redefinition de la fonction ComputeLocal pour qu'elle utilise la fonction de la carte appelle le CanSimplify.
    /// </summary>
    /// <returns>Les dimensions en local.</returns>
    public override Vector2 ComputeLocal() {
        // The inner card is laid out, but the returned size is the capsule's own local size.
        m_Card.ComputeLocal();
        return new Vector2(m_WL2.width, m_WL2.height);
    }
    /// <summary>
    /// Redefinition de la fonction ComputeGlobal pour qu'elle utilise la fonction de la carte appelle le CanSimplify.
    /// </summary>
    /// <param name="_Zoom">Zoom.</param>
    /// <param name="_Pos">Position.</param>
    public override void ComputeGlobal(Vector2 _Zoom, Vector2 _Pos) {
        base.ComputeGlobal(_Zoom, _Pos);
        // The inner card is placed at the capsule's global position with its global zoom, matching
        // the zeroed local offset set at construction.
        m_Card.ComputeGlobal(m_ZG2, new Vector2(m_WG2.x, m_WG2.y));
    }
}
