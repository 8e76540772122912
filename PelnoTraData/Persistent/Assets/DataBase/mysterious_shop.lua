-- The secret shop's discount labels, keyed by the level phase (GS2U_MysteriousShop's m_lvlPhase)
-- then the stock's m_only_id: Discount the label's text, mark 1 the hot-sale ribbon. The server
-- stand-in's stock at phase 1: 1, two small potions for diamonds at the mall's price; 2, two horns
-- for the mall's diamond price in gold, a tenth of it at gold_exchange (10 gold a diamond). Made-up values.
return {
	[1] = {
		[1] = { Discount = "Mall price", mark = 0 },
		[2] = { Discount = "90% off", mark = 1 },
	},
}
