-- Gem sockets, keyed by socket: the gem colour it takes, its empty art, the level it opens at. Made-up values.
return {
	[1] = { gem_type = 1, gem_black = "gem_red_empty", gem_show = 1 },
	[2] = { gem_type = 2, gem_black = "gem_blue_empty", gem_show = 20 },
}
