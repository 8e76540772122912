-- Sounds of the UI buttons, keyed by UIButtonDefine.TBtnType + 1. Made-up values.
return {
	[1] = { uiType = "close", sound = "ui_close", desc = "Close" },
	[3] = { uiType = "normal", sound = "ui_click", desc = "Button" },
}
