-- Sounds of the UI buttons, keyed by button kind + 1. Made-up values.
return {
	[1] = { uiType = "normal", sound = "ui_click", desc = "Button" },
	[2] = { uiType = "close", sound = "ui_close", desc = "Close" },
}
