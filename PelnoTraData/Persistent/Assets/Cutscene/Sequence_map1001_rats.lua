-- The cutscene quest 10002 plays on its accept on level map1001 (USCutscene: the actor root, then
-- the sequence: its timeline containers, their timelines and events). Made-up values.
{
	Name = "Sequence_map1001_rats", Duration = 2, PlaybackRate = 1,
	USSeqActorRoot = { name = "Actors", hierarchy = "[USCutscene]/Actors" },
	TimelineContainers = {
		{ Name = "Narrator", Index = 0, Timelines = {
			{ Type = "USTimelineEvent", Events = {
				{ Type = "USMessageEvent", FireTime = 0.5, message = "Cutscene: the rats of the Old Mine stir." },
			} },
		} },
	},
}
