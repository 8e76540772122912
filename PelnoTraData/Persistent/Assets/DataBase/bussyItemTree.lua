-- The trade market's goods tree (the buy page's search tree). Made-up values: one root, every kind of goods.
return {
	[1] = { isFirst = 1, mainType = 1, order = 1, subType = -1, text = "All goods", type = {} },
}
