-- TalkingPet.db: the player's items (Model/MWPetItem.cs), copied to persistentDataPath on first use. Make with: sqlite3 TalkingPet.db < TalkingPet.sql
-- Opens is GlobalDataHelper.EncyptString of {"ul","nul","a","bc","id"}. Save only inserts and the latest row of an item wins, so ItemId has no key.
CREATE TABLE t_PetItem (ItemId TEXT, Opens TEXT);
