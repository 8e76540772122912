-- "Become stronger" lines of ImproveForcePanel: Type is BeStrong's kind (3: equipment refine),
-- Relation_UI the TMenuType its button opens, allParameter the targets. Made-up values.
return {
	[1] = { name = "Refine", Description = "Refine equipment slots to level {0}.", icon = 5002, Type = 3, Relation_UI = 9, allParameter = { 1, 2, 3 } },
}
