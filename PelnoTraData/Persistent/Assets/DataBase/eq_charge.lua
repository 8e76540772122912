-- Equipment base prices by item level: eq_charge prices an affix replacement (times the quality's
-- charge_* and equip_enchantmoney settings). Made-up values.
return {
	[1] = { eq_charge = 10, source1 = 0, source2 = 0 },
}
