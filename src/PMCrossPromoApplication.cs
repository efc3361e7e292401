/// <summary>
/// An app promoted by the cross-promo creatives; used only as a type by PMCrossPromoCreative.
/// </summary>
public class PMCrossPromoApplication {
}

/// <summary>
/// The kind of a cross-promo creative; PMCrossPromoCreative casts plain ints to it.
/// </summary>
public enum PMCrossPromoCreativeType {
}
