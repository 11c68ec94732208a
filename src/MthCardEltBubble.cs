using UnityEngine;

/// <summary>
/// Carte à bullle, simplement une string avec des paramètres de dessin spécifiques.
/// </summary>
public class MthCardEltBubble : MthCardEltStr {
    /// <summary>
    /// Constructeur de la carte à bulle.
    /// </summary>
    public MthCardEltBubble() : base("Bubble", MthCardPto.CardType.Pokemon) {
        // Border offsets are zeroed on both the card and its prototype so size computations use
        // the full rect.
        m_Pto.m_DecalCardX = m_DecalCardX = 0;
        m_Pto.m_DecalCardY = m_DecalCardY = 0;
    }
    /// <summary>
    /// Redefinition de la fonction de clonage.
    /// </summary>
    /// <returns>la nouvelle carte clone.</returns>
    public override MthCardBase Clone() {
        // Only graphic and position data is carried; the string value comes from the constructor.
        MthCardEltBubble ret = new MthCardEltBubble();
        ret.CopyGraphicInfo(this);
        return ret;
    }
}
