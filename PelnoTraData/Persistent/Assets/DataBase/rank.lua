-- Rank lists keyed by RankPanel.TRankType; show_client 1 shows the tab, ordered by show_id. Made-up values.
return {
	[1] = { show_name = "Level", dec = "Players by level.", fresh_cycle = 0, player_number = 50, rank_reward = 0, show_client = 1, show_id = 1 },
}
