-- TalkingBase.db: the game's read-only tables (Model/MR*.cs). Make with: sqlite3 TalkingBase.db < TalkingBase.sql
-- No column may be NULL; JSON-text columns hold valid JSON. Every table but b_LevelExp is read in Orderby order.
BEGIN;

CREATE TABLE b_Cfg (Keys TEXT NOT NULL, "Values" TEXT NOT NULL, Orderby INTEGER NOT NULL);
INSERT INTO b_Cfg VALUES ('key_DiamondsForDoubleCoin', '50', 1);

CREATE TABLE b_Coin (Coin INTEGER NOT NULL, Diamond INTEGER NOT NULL, Orderby INTEGER NOT NULL);
INSERT INTO b_Coin VALUES (100, 1, 1);
INSERT INTO b_Coin VALUES (550, 5, 2);
INSERT INTO b_Coin VALUES (1200, 10, 3);

-- Ratios are per minute; the order is also the index into json/coinsEarner.
CREATE TABLE b_Status (StatusID TEXT NOT NULL, StatusNameSID TEXT NOT NULL, StatusAboutSID TEXT NOT NULL,
	MinValue REAL NOT NULL, MaxValue REAL NOT NULL, AlertValue REAL NOT NULL, ExpEffectRatio REAL NOT NULL,
	DecreaseRatio REAL NOT NULL, IncreaseRatio REAL NOT NULL, StatusIDEffectList TEXT NOT NULL, DefaultValue REAL NOT NULL,
	Orderby INTEGER NOT NULL);
INSERT INTO b_Status VALUES ('S_sleep', 'status_sleep_name', 'status_sleep_about', 0.0, 100.0, 30.0, 0.5, 0.5, 5.0, '[]', 80.0, 1);
INSERT INTO b_Status VALUES ('S_hunger', 'status_hunger_name', 'status_hunger_about', 0.0, 100.0, 30.0, 1.0, 0.4, 1.0, '["S_happy"]', 60.0, 2);
INSERT INTO b_Status VALUES ('S_happy', 'status_happy_name', 'status_happy_about', 0.0, 100.0, 30.0, 1.0, 0.3, 1.0, '[]', 70.0, 3);
INSERT INTO b_Status VALUES ('S_clean', 'status_clean_name', 'status_clean_about', 0.0, 100.0, 30.0, 1.0, 0.2, 1.0, '["S_beauty"]', 70.0, 4);
INSERT INTO b_Status VALUES ('S_beauty', 'status_beauty_name', 'status_beauty_about', 0.0, 100.0, 30.0, 0.5, 0.1, 1.0, '[]', 50.0, 5);

CREATE TABLE b_Grade (GradeId TEXT NOT NULL, GradeNameSID TEXT NOT NULL, GradeAboutSID TEXT NOT NULL,
	ResourceId TEXT NOT NULL, Exp INTEGER NOT NULL, Orderby INTEGER NOT NULL);
INSERT INTO b_Grade VALUES ('G_01', 'grade_01_name', 'grade_01_about', 'pet/girl_01', 1000, 1);
INSERT INTO b_Grade VALUES ('G_02', 'grade_02_name', 'grade_02_about', 'pet/girl_02', 3000, 2);

-- Row order is the level, from 0; Exp is what it takes to leave that level.
CREATE TABLE b_LevelExp (Level INTEGER NOT NULL, Exp INTEGER NOT NULL);
INSERT INTO b_LevelExp VALUES (0, 50);
INSERT INTO b_LevelExp VALUES (1, 100);
INSERT INTO b_LevelExp VALUES (2, 200);
INSERT INTO b_LevelExp VALUES (3, 350);
INSERT INTO b_LevelExp VALUES (4, 550);
INSERT INTO b_LevelExp VALUES (5, 800);
INSERT INTO b_LevelExp VALUES (6, 1100);
INSERT INTO b_LevelExp VALUES (7, 1500);

-- A root names itself or ''. Food sub-types are the store buttons' and pick-food pages' names.
CREATE TABLE b_ItemType (ItemTypeId TEXT NOT NULL, ItemTypeNameSID TEXT NOT NULL, ItemTypeAboutSID TEXT NOT NULL,
	ParentItemTypeId TEXT NOT NULL, UnlockLevel INTEGER NOT NULL, UnlockCoins INTEGER NOT NULL, UnlockDiamonds INTEGER NOT NULL,
	Orderby INTEGER NOT NULL);
INSERT INTO b_ItemType VALUES ('T_food', 'type_food_name', 'type_food_about', 'T_food', 0, 0, 0, 1);
INSERT INTO b_ItemType VALUES ('T_food_fruit', 'type_food_fruit_name', 'type_food_fruit_about', 'T_food', 0, 0, 0, 2);
INSERT INTO b_ItemType VALUES ('T_food_meal', 'type_food_meal_name', 'type_food_meal_about', 'T_food', 1, 0, 0, 3);
INSERT INTO b_ItemType VALUES ('T_food_dessert', 'type_food_dessert_name', 'type_food_dessert_about', 'T_food', 3, 0, 0, 4);
INSERT INTO b_ItemType VALUES ('T_top', 'type_top_name', 'type_top_about', '', 0, 0, 0, 5);
INSERT INTO b_ItemType VALUES ('T_pants', 'type_pants_name', 'type_pants_about', '', 0, 0, 0, 6);
INSERT INTO b_ItemType VALUES ('T_dress', 'type_dress_name', 'type_dress_about', '', 0, 0, 0, 7);
INSERT INTO b_ItemType VALUES ('T_hair', 'type_hair_name', 'type_hair_about', '', 0, 0, 0, 8);
INSERT INTO b_ItemType VALUES ('T_glasses', 'type_glasses_name', 'type_glasses_about', '', 0, 0, 0, 9);
INSERT INTO b_ItemType VALUES ('T_lips', 'type_lips_name', 'type_lips_about', '', 0, 0, 0, 10);
INSERT INTO b_ItemType VALUES ('T_furn_sofa', 'type_furn_sofa_name', 'type_furn_sofa_about', '', 0, 0, 0, 11);
INSERT INTO b_ItemType VALUES ('T_furn_bed', 'type_furn_bed_name', 'type_furn_bed_about', '', 0, 0, 0, 12);
INSERT INTO b_ItemType VALUES ('T_furn_lamp', 'type_furn_lamp_name', 'type_furn_lamp_about', '', 0, 0, 0, 13);

-- UnlockCoins is the price. Flag bit 0: hidden when browsing. UpgradeSeconds > 0: a timed-upgrade furniture.
-- A type's first item by Orderby is its default. A food's ResourceId is its sprite name, equal to its ItemId.
-- T_top items are the pet's body: GLAniController keeps the children "f05" and "PelvisRoot" of its prefab; T_lips are materials (mat/<ResourceId>).
CREATE TABLE b_Item (ItemId TEXT NOT NULL, ItemTypeId TEXT NOT NULL, ItemNameSID TEXT NOT NULL, ItemAboutSID TEXT NOT NULL,
	ResourceId TEXT NOT NULL, ExpAcceloratorPoint INTEGER NOT NULL, UnlockLevel INTEGER NOT NULL, UnlockCoins INTEGER NOT NULL,
	UnlockDiamonds INTEGER NOT NULL, UpgradeSeconds INTEGER NOT NULL, Flag INTEGER NOT NULL, LowItemIdList TEXT NOT NULL,
	Orderby INTEGER NOT NULL);
INSERT INTO b_Item VALUES ('F_water', 'T_food', 'F_water_name', 'F_water_about', 'F_water', 0, 0, 2, 0, 0, 0, '[]', 1);
INSERT INTO b_Item VALUES ('F_apple', 'T_food_fruit', 'F_apple_name', 'F_apple_about', 'F_apple', 0, 0, 5, 0, 0, 0, '[]', 2);
INSERT INTO b_Item VALUES ('F_banana', 'T_food_fruit', 'F_banana_name', 'F_banana_about', 'F_banana', 0, 0, 8, 0, 0, 0, '[]', 3);
INSERT INTO b_Item VALUES ('F_rice', 'T_food_meal', 'F_rice_name', 'F_rice_about', 'F_rice', 1, 1, 15, 0, 0, 0, '[]', 4);
INSERT INTO b_Item VALUES ('F_noodle', 'T_food_meal', 'F_noodle_name', 'F_noodle_about', 'F_noodle', 1, 1, 20, 0, 0, 0, '[]', 5);
INSERT INTO b_Item VALUES ('F_cake', 'T_food_dessert', 'F_cake_name', 'F_cake_about', 'F_cake', 2, 3, 30, 0, 0, 0, '[]', 6);
INSERT INTO b_Item VALUES ('F_icecream', 'T_food_dessert', 'F_icecream_name', 'F_icecream_about', 'F_icecream', 2, 3, 25, 0, 0, 0, '[]', 7);
INSERT INTO b_Item VALUES ('top_01', 'T_top', 'top_01_name', 'top_01_about', 'top/f05_01', 0, 0, 0, 0, 0, 0, '[]', 10);
INSERT INTO b_Item VALUES ('top_02', 'T_top', 'top_02_name', 'top_02_about', 'top/f05_02', 10, 0, 100, 0, 0, 0, '[]', 11);
INSERT INTO b_Item VALUES ('top_03', 'T_top', 'top_03_name', 'top_03_about', 'top/f05_03', 20, 3, 200, 0, 0, 0, '[]', 12);
INSERT INTO b_Item VALUES ('top_04', 'T_top', 'top_04_name', 'top_04_about', 'top/f05_04', 30, 0, 500, 0, 0, 1, '[]', 13);
INSERT INTO b_Item VALUES ('top_05', 'T_top', 'top_05_name', 'top_05_about', 'top/f05_21', 20, 1, 300, 0, 0, 0, '["pants_02"]', 14);
INSERT INTO b_Item VALUES ('pants_01', 'T_pants', 'pants_01_name', 'pants_01_about', 'pants/pants_01', 0, 0, 0, 0, 0, 0, '[]', 20);
INSERT INTO b_Item VALUES ('pants_02', 'T_pants', 'pants_02_name', 'pants_02_about', 'pants/pants_02', 5, 0, 60, 0, 0, 0, '[]', 21);
INSERT INTO b_Item VALUES ('pants_03', 'T_pants', 'pants_03_name', 'pants_03_about', 'pants/pants_03', 10, 2, 120, 0, 0, 0, '[]', 22);
INSERT INTO b_Item VALUES ('dress_none', 'T_dress', 'dress_none_name', 'dress_none_about', '', 0, 0, 0, 0, 0, 0, '[]', 30);
INSERT INTO b_Item VALUES ('dress_01', 'T_dress', 'dress_01_name', 'dress_01_about', 'dress/dress_01', 10, 0, 150, 0, 0, 0, '[]', 31);
INSERT INTO b_Item VALUES ('dress_02', 'T_dress', 'dress_02_name', 'dress_02_about', 'dress/dress_02', 20, 2, 250, 0, 0, 0, '[]', 32);
INSERT INTO b_Item VALUES ('hair_01', 'T_hair', 'hair_01_name', 'hair_01_about', 'hair/hair_01', 0, 0, 0, 0, 0, 0, '[]', 40);
INSERT INTO b_Item VALUES ('hair_02', 'T_hair', 'hair_02_name', 'hair_02_about', 'hair/hair_02', 5, 0, 80, 0, 0, 0, '[]', 41);
INSERT INTO b_Item VALUES ('hair_03', 'T_hair', 'hair_03_name', 'hair_03_about', 'hair/hair_03', 10, 2, 160, 0, 0, 0, '[]', 42);
INSERT INTO b_Item VALUES ('hair_04', 'T_hair', 'hair_04_name', 'hair_04_about', 'hair/hair_04', 10, 0, 200, 0, 0, 1, '[]', 43);
INSERT INTO b_Item VALUES ('glasses_none', 'T_glasses', 'glasses_none_name', 'glasses_none_about', '', 0, 0, 0, 0, 0, 0, '[]', 50);
INSERT INTO b_Item VALUES ('glasses_01', 'T_glasses', 'glasses_01_name', 'glasses_01_about', 'glasses/glasses_01', 5, 0, 50, 0, 0, 0, '[]', 51);
INSERT INTO b_Item VALUES ('glasses_02', 'T_glasses', 'glasses_02_name', 'glasses_02_about', 'glasses/glasses_02', 5, 1, 90, 0, 0, 0, '[]', 52);
INSERT INTO b_Item VALUES ('lips_01', 'T_lips', 'lips_01_name', 'lips_01_about', 'lips_01', 0, 0, 0, 0, 0, 0, '[]', 60);
INSERT INTO b_Item VALUES ('lips_02', 'T_lips', 'lips_02_name', 'lips_02_about', 'lips_02', 5, 0, 40, 0, 0, 0, '[]', 61);
INSERT INTO b_Item VALUES ('lips_03', 'T_lips', 'lips_03_name', 'lips_03_about', 'lips_03', 5, 2, 70, 0, 0, 0, '[]', 62);
INSERT INTO b_Item VALUES ('sofa_01', 'T_furn_sofa', 'sofa_01_name', 'sofa_01_about', 'furn/sofa_01', 0, 0, 0, 0, 0, 0, '[]', 70);
INSERT INTO b_Item VALUES ('sofa_02', 'T_furn_sofa', 'sofa_02_name', 'sofa_02_about', 'furn/sofa_02', 10, 0, 200, 0, 0, 0, '[]', 71);
INSERT INTO b_Item VALUES ('sofa_03', 'T_furn_sofa', 'sofa_03_name', 'sofa_03_about', 'furn/sofa_03', 20, 2, 400, 0, 3600, 0, '[]', 72);
INSERT INTO b_Item VALUES ('bed_01', 'T_furn_bed', 'bed_01_name', 'bed_01_about', 'furn/bed_01', 0, 0, 0, 0, 0, 0, '[]', 80);
INSERT INTO b_Item VALUES ('bed_02', 'T_furn_bed', 'bed_02_name', 'bed_02_about', 'furn/bed_02', 15, 1, 300, 0, 600, 0, '["lamp_02"]', 81);
INSERT INTO b_Item VALUES ('bed_03', 'T_furn_bed', 'bed_03_name', 'bed_03_about', 'furn/bed_03', 25, 0, 450, 0, 0, 1, '[]', 82);
INSERT INTO b_Item VALUES ('lamp_01', 'T_furn_lamp', 'lamp_01_name', 'lamp_01_about', 'furn/lamp_01', 0, 0, 0, 0, 0, 0, '[]', 90);
INSERT INTO b_Item VALUES ('lamp_02', 'T_furn_lamp', 'lamp_02_name', 'lamp_02_about', 'furn/lamp_02', 5, 2, 120, 0, 0, 0, '[]', 91);
INSERT INTO b_Item VALUES ('lamp_03', 'T_furn_lamp', 'lamp_03_name', 'lamp_03_about', 'furn/lamp_03', 10, 3, 250, 0, 120, 0, '[]', 92);

-- EventStr is "E_Type:val". OpenItem/OpenItemType: JSON string arrays; StatusEffectDict: JSON {statusId: amount}.
CREATE TABLE b_Event (EventStr TEXT NOT NULL, GiveCoins INTEGER NOT NULL, GiveDiamonds INTEGER NOT NULL,
	AddExpAccelorator INTEGER NOT NULL, OpenItem TEXT NOT NULL, OpenItemType TEXT NOT NULL, StatusEffectDict TEXT NOT NULL,
	Orderby INTEGER NOT NULL);
INSERT INTO b_Event VALUES ('E_UpLevel:0', 10, 0, 0, '[]', '[]', '{}', 1);
INSERT INTO b_Event VALUES ('E_UpLevel:1', 20, 0, 0, '[]', '["T_food_meal"]', '{}', 2);
INSERT INTO b_Event VALUES ('E_UpLevel:2', 30, 0, 0, '[]', '[]', '{}', 3);
INSERT INTO b_Event VALUES ('E_UpLevel:3', 40, 1, 0, '["top_03"]', '["T_food_dessert"]', '{}', 4);
INSERT INTO b_Event VALUES ('E_UpLevel:4', 50, 0, 0, '[]', '[]', '{}', 5);
INSERT INTO b_Event VALUES ('E_UpLevel:5', 60, 0, 0, '[]', '[]', '{}', 6);
INSERT INTO b_Event VALUES ('E_UpLevel:6', 70, 0, 0, '[]', '[]', '{}', 7);
INSERT INTO b_Event VALUES ('E_UpLevel:7', 80, 2, 0, '[]', '[]', '{}', 8);
INSERT INTO b_Event VALUES ('E_UpGrade:G_02', 200, 5, 0, '[]', '[]', '{}', 10);
INSERT INTO b_Event VALUES ('E_BuyItem:top_02', 0, 0, 0, '[]', '[]', '{"S_beauty": 10}', 20);
INSERT INTO b_Event VALUES ('E_BuyItem:dress_01', 0, 0, 0, '[]', '[]', '{"S_beauty": 10}', 21);
INSERT INTO b_Event VALUES ('E_BuyItem:sofa_02', 0, 0, 0, '[]', '[]', '{"S_happy": 10}', 22);
INSERT INTO b_Event VALUES ('E_ActiveItem:top_02', 0, 0, 0, '[]', '[]', '{"S_beauty": 5}', 30);
INSERT INTO b_Event VALUES ('E_ActiveItem:hair_02', 0, 0, 0, '[]', '[]', '{"S_beauty": 5}', 31);
INSERT INTO b_Event VALUES ('E_ActiveItem:sofa_02', 0, 0, 0, '[]', '[]', '{"S_happy": 5}', 32);
INSERT INTO b_Event VALUES ('E_EatItem:F_water', 0, 0, 0, '[]', '[]', '{"S_hunger": 5}', 40);
INSERT INTO b_Event VALUES ('E_EatItem:F_apple', 0, 0, 0, '[]', '[]', '{"S_hunger": 10}', 41);
INSERT INTO b_Event VALUES ('E_EatItem:F_banana', 0, 0, 0, '[]', '[]', '{"S_hunger": 15}', 42);
INSERT INTO b_Event VALUES ('E_EatItem:F_rice', 0, 0, 0, '[]', '[]', '{"S_hunger": 30, "S_happy": 5}', 43);
INSERT INTO b_Event VALUES ('E_EatItem:F_noodle', 0, 0, 0, '[]', '[]', '{"S_hunger": 40}', 44);
INSERT INTO b_Event VALUES ('E_EatItem:F_cake', 0, 0, 0, '[]', '[]', '{"S_hunger": 20, "S_happy": 10}', 45);
INSERT INTO b_Event VALUES ('E_EatItem:F_icecream', 0, 0, 0, '[]', '[]', '{"S_hunger": 15, "S_happy": 15}', 46);
INSERT INTO b_Event VALUES ('E_Touch:t_head', 0, 0, 0, '[]', '[]', '{"S_happy": 5}', 50);
INSERT INTO b_Event VALUES ('E_Touch:t_body', 0, 0, 0, '[]', '[]', '{"S_happy": 3}', 51);
INSERT INTO b_Event VALUES ('E_Touch:t_foot', 0, 0, 0, '[]', '[]', '{"S_happy": 2}', 52);
INSERT INTO b_Event VALUES ('E_Touch:t_face', 0, 0, 0, '[]', '[]', '{"S_happy": 2, "S_clean": 1}', 53);
INSERT INTO b_Event VALUES ('E_Touch:t_cleanface', 0, 0, 0, '[]', '[]', '{"S_clean": 4}', 54);

COMMIT;
