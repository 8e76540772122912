-- Equipment base prices by item level: eq_charge prices an affix replacement (times the quality's
-- charge_* and equip_enchantmoney settings) and the tips' sale price; breaking a piece down gives
-- source1 purple and source2 golden essence (the server stand-in's rule). Made-up values.
return {
	[1] = { eq_charge = 10, source1 = 3, source2 = 1 },
	[5] = { eq_charge = 30, source1 = 8, source2 = 2 },
}
