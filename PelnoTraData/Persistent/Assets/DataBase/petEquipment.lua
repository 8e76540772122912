-- Pet equipment pieces: name, icon, slot (Parts), quality, text, base properties
-- ({ property id, coefficient, level correction }). Made-up values.
return {
	[1] = { Name = "Pet Collar", Icon = 5002, Parts = 1, quality = 1, Advanced = 0, info = "Worn on the pet's neck.", BaseProperty = { { 1, 1, 10 } } },
}
