-- Experience per [level][career]. Made-up values.
return {
	[1] = { [1] = { level = 1, career = 1, Exp = 100 }, [2] = { level = 1, career = 2, Exp = 100 } },
	[2] = { [1] = { level = 2, career = 1, Exp = 250 }, [2] = { level = 2, career = 2, Exp = 250 } },
}
