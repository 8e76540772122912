-- Experience per [level][career] (careers 1 Knight .. 5 Mechanic). Made-up values.
return {
	[1] = { [1] = { level = 1, career = 1, Exp = 100 }, [2] = { level = 1, career = 2, Exp = 100 }, [3] = { level = 1, career = 3, Exp = 100 },
		[4] = { level = 1, career = 4, Exp = 100 }, [5] = { level = 1, career = 5, Exp = 100 } },
	[2] = { [1] = { level = 2, career = 1, Exp = 250 }, [2] = { level = 2, career = 2, Exp = 250 }, [3] = { level = 2, career = 3, Exp = 250 },
		[4] = { level = 2, career = 4, Exp = 250 }, [5] = { level = 2, career = 5, Exp = 250 } },
}
