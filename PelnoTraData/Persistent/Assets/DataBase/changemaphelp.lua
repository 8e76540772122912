-- Loading pictures for a map change (from_mapid -> to_mapid, up to a player level). Made-up values.
return {
	[1] = { from_mapid = 1001, to_mapid = 1002, need_playermaxlevel = 99, show_picid = 1 },
}
