-- Texts shown before the data of the game is at hand (login). Made-up values.
return {
	[1] = { offstring = "Connecting..." },
	[2] = { offstring = "Login failed" },
}
