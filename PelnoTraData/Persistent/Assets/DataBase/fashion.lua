-- Fashions (SubType: 6 weapon, 7 off-hand, 8 clothes); per career (1 to 5) its name, icon, model
-- and whether it is sold (BUY). Made-up values.
return {
	[1] = { SubType = 8, Quality = 2, DayCost = 10, Gain = 1, DescriptionGain = "Sold in the mall.",
		PartName1 = "Festival Robe", PartName2 = "Festival Robe", PartName3 = "Festival Robe", PartName4 = "Festival Robe", PartName5 = "Festival Robe",
		BUY1 = 1, BUY2 = 1, BUY3 = 1, BUY4 = 1, BUY5 = 1, Icon = { 5001, 5001, 5001, 5001, 5001 } },
	[2] = { SubType = 6, Quality = 3, DayCost = 20, Gain = 1, DescriptionGain = "Sold in the mall.",
		PartName1 = "Golden Blade", PartName2 = "Golden Staff", PartName3 = "Golden Axe", PartName4 = "Golden Scythe", PartName5 = "Golden Gun",
		BUY1 = 1, BUY2 = 1, BUY3 = 1, BUY4 = 1, BUY5 = 1, Icon = { 5002, 5002, 5002, 5002, 5002 } },
}
