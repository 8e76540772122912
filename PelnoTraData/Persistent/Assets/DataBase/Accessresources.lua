-- Where resources come from (ImproveForcePanel's GetMaterial page): Relation_UI { TMenuType, sub
-- type } opens the panel. Made-up values.
return {
	[1] = { name = "Star Stone", Description_1 = "Exchange iron ore for star stones.", Description_2 = "", Type = 1, Type_id = 5005,
		Number_display = 1, Relation_UI = { 12, 0 } },
}
