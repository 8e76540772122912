-- Sounds of game events, keyed by EventSound.TEvent. Made-up values.
return {
	[5] = { sound = "ui_close", desc = "UI close" },
	[7] = { sound = "ui_open", desc = "Open bag" },
	[8] = { sound = "ui_click", desc = "Click" },
	[28] = { sound = "ui_mail", desc = "New mail" },
}
