/// <summary>
/// Holds one cross-promotion creative: the application it belongs to, a percentage chance, a link
/// and a creative type, each readable and writable through a property. The int-typed overloads cast
/// to the enum type, and every overload chains into the five-argument constructor.
/// </summary>
public class PMCrossPromoCreative {

	private PMCrossPromoApplication app;
	private float percentageChance;
	private string link;
	private PMCrossPromoCreativeType type;

	/// <summary>
	/// The int is cast straight to PMCrossPromoCreativeType without a range check, so an integer
	/// with no named enum member is stored as is.
	/// </summary>
	public PMCrossPromoCreative(PMCrossPromoApplication app, float percentageChance, string link, int type) : this(app, percentageChance, link, (PMCrossPromoCreativeType)type, null)
	{ }
	public PMCrossPromoCreative(PMCrossPromoApplication app, float percentageChance, string link, PMCrossPromoCreativeType type) : this(app, percentageChance, link, type, null)
	{ }
	public PMCrossPromoCreative(PMCrossPromoApplication app, float percentageChance, string link, int type, object additionalData) : this(app, percentageChance, link, (PMCrossPromoCreativeType)type, additionalData)
	{ }
	public PMCrossPromoCreative(PMCrossPromoApplication app, float percentageChance, string link, PMCrossPromoCreativeType type, object additionalData) {
		this.app = app;
		this.percentageChance = percentageChance;
		this.link = link;
		this.type = type;
	}

	public PMCrossPromoApplication App { get { return app; } set { app = value; } }
	public float PercentageChance { get { return percentageChance; } set { percentageChance = value; } }
	public string Link { get { return link; } set { link = value; } }
	public PMCrossPromoCreativeType Type { get { return type; } set { type = value; } }

}
