-- Words the word filter masks in chat and refuses in names (WordFilter reads each line's quoted
-- offstring). Made-up values.
return {
	[1] = { offstring = "badword" },
	[2] = { offstring = "scam" },
}
