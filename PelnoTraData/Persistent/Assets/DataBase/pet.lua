-- Pets (PetType 0 is a mount and pet of MAndPPanel): name, head icon, models, quality, speed. Made-up values.
return {
	[1] = { PetName = "Brown Horse", PetType = 0, PetHeadIco = 1, PetModelID = 1, MountModelID = 1, UIModelScale = 1, PetModelScale = 1, Petquality = 1, MountSpeed = 1.5, PetInfo = "A steady horse.", PutoutInfo = "Starting mount.", time = 0, PetToMaster = 0.1, strongervalue = 1 },
	[2] = { PetName = "Grey Wolf", PetType = 0, PetHeadIco = 2, PetModelID = 2, MountModelID = 2, UIModelScale = 1, PetModelScale = 1, Petquality = 1, MountSpeed = 1.6, PetInfo = "A quick wolf.", PutoutInfo = "Starting pet.", time = 0, PetToMaster = 0.1, strongervalue = 1 },
}
