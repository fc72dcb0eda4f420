-- Seed data; reload at any time to reset every table.
--  Users: U001 管理员: all toolbar items of WUnSetPackage; rights AllowEditBillBuildDate,
--         WareReceiveShowPurPrice; edits W01 and W02.
--         U002 店员: New, Edit, Save, Cancel only; right UnLoadPuReturnDetail; W01 read only, W02 edit.
--  Warehouses: W01 总仓 (checks current stock, stock closed 2026-01-31),
--              W02 分仓 (checks usable stock, never closed).
--  Suppliers: S01 一号供应商 (account date 2026-01-20), S02 二号供应商 (account date today).
--  Goods (size class C1: S, M, L; colours 01 红, 02 蓝): parents P001 套装A, P002 套装B;
--        children C001 上衣, C002 裤子, C003 外套. Stock 10 per size and colour in W01 and W02.
--  Packing bills: SP261201001 (W01, posted), SP261202002 (W02, posted), SP261203003 (W01, unposted).
--  Unpack bills: UP261205001 (W01, unposted), UP261206002 (W02, posted), UP261207003 (W02, unposted).

DELETE FROM Users;
DELETE FROM Warehouse;
DELETE FROM WarehouseOption;
DELETE FROM Supply;
DELETE FROM Goods;
DELETE FROM Color;
DELETE FROM GoodsColor;
DELETE FROM SizeClass;
DELETE FROM `Plan`;
DELETE FROM Stock;
DELETE FROM SystemOption;
DELETE FROM ModuleRight;
DELETE FROM UserRight;
DELETE FROM UserWarehouse;
DELETE FROM LanguageText;
DELETE FROM GridLayout;
DELETE FROM RequiredField;
DELETE FROM OperateLog;
DELETE FROM UnSetPackage;
DELETE FROM UnSetPackageParentGoods;
DELETE FROM UnSetPackageChildGoods;
DELETE FROM UnSetPackageParentDetail;
DELETE FROM UnSetPackageChildDetail;
DELETE FROM SetPackage;
DELETE FROM SetPackageParentGoods;
DELETE FROM SetPackageChildGoods;
DELETE FROM SetPackageParentDetail;
DELETE FROM SetPackageChildDetail;

INSERT INTO Users (User_No, User_Name) VALUES ('U001', '管理员'), ('U002', '店员');

INSERT INTO Warehouse (Warehouse_No, Warehouse_Na, StockClosedDate) VALUES
    ('W01', '总仓', '2026-01-31'), ('W02', '分仓', NULL);
INSERT INTO WarehouseOption (Warehouse_No, OptionID, OptionValue) VALUES
    ('W01', 'Ware_CheckStock', '1'), ('W01', 'Ware_StockControlMode', '0'),
    ('W02', 'Ware_CheckStock', '1'), ('W02', 'Ware_StockControlMode', '1');

INSERT INTO Supply (Supply_No, Supply_Na, Supply_Abv, AccountDate) VALUES
    ('S01', '一号供应商', '一号供应商', '2026-01-20'),
    ('S02', '二号供应商', '二号供应商', CURDATE());

INSERT INTO Color (ColorID, Color) VALUES ('01', '红'), ('02', '蓝');
INSERT INTO SizeClass (Size_Class, SizeIndex, Size_Name) VALUES ('C1', 1, 'S'), ('C1', 2, 'M'), ('C1', 3, 'L');

INSERT INTO Goods (Goods_No, Goods_Name, ZhuJiMa, Size_Class, DpPrice, WholeSalePrice) VALUES
    ('P001', '套装A', 'TZA', 'C1', 200, 160),
    ('P002', '套装B', 'TZB', 'C1', 300, 240),
    ('C001', '上衣', 'SY', 'C1', 100, 80),
    ('C002', '裤子', 'KZ', 'C1', 80, 64),
    ('C003', '外套', 'WT', 'C1', 150, 120);
INSERT INTO GoodsColor (Goods_No, ColorID)
    SELECT g.Goods_No, c.ColorID FROM Goods g CROSS JOIN Color c;
INSERT INTO `Plan` (Goods_No, MachiningPrice, MaterialPrice) VALUES
    ('P001', 120, 20), ('P002', 180, 30), ('C001', 60, 10), ('C002', 50, 8), ('C003', 90, 15);

INSERT INTO Stock (Warehouse_No, Goods_No, ColorID, Quantity, S1, S2, S3)
    SELECT w.Warehouse_No, gc.Goods_No, gc.ColorID, 30, 10, 10, 10
    FROM Warehouse w CROSS JOIN GoodsColor gc;

INSERT INTO SystemOption (OptionID, OptionValue) VALUES
    ('GetPurchasePriceType', '1'), ('MaxSizeCount', '6'), ('IsShowDpPrice', '1'),
    ('PurchasePriceDecimal', '2'), ('PurchaseDiscountDecimal', '2');

INSERT INTO ModuleRight (User_No, ModuleID, ItemName) VALUES
    ('U001', 'WUnSetPackage', 'New'), ('U001', 'WUnSetPackage', 'Edit'), ('U001', 'WUnSetPackage', 'Delete'),
    ('U001', 'WUnSetPackage', 'Save'), ('U001', 'WUnSetPackage', 'Cancel'), ('U001', 'WUnSetPackage', 'Post'),
    ('U002', 'WUnSetPackage', 'New'), ('U002', 'WUnSetPackage', 'Edit'),
    ('U002', 'WUnSetPackage', 'Save'), ('U002', 'WUnSetPackage', 'Cancel');
INSERT INTO UserRight (User_No, RightName) VALUES
    ('U001', 'AllowEditBillBuildDate'), ('U001', 'WareReceiveShowPurPrice'), ('U002', 'UnLoadPuReturnDetail');
INSERT INTO UserWarehouse (User_No, Warehouse_No, CanEdit) VALUES
    ('U001', 'W01', 1), ('U001', 'W02', 1), ('U002', 'W01', 0), ('U002', 'W02', 1);

INSERT INTO LanguageText (ModuleID, TextKey, TextValue) VALUES
    ('FormUnSetPackage', 'isNoQuantity', '请输入有效的数字'),
    ('Common', 'sameGoods_no', '货号重复'),
    ('Common', 'Message', '提示'),
    ('Common', 'CheckWarehouseStockDate', '该仓库当日库存已日结，不允许审核！'),
    ('Common', 'PleaseSelectOneRow', '请选择一行'),
    ('Common', 'GoodsOrZhuJiMa', '货号/助记码');
INSERT INTO RequiredField (TableName, FieldName) VALUES ('UnSetPackage', 'UnPack_Date'), ('UnSetPackage', 'Manual_ID');
INSERT INTO GridLayout (FormName, User_No, ViewName, FieldName, VisibleIndex, Width, Visible) VALUES
    ('UnSetPackageForm', 'U001', 'gvParentGoods', 'Explain', 99, 150, 1);

-- Packing bills
INSERT INTO SetPackage (SetPackageID, Pack_Date, Manual_ID, Warehouse_No, Supply_No, Remark, Posted, PostUser, PostedDate, Operator, Input_Date) VALUES
    ('SP261201001', '2026-12-01', 'M-SP1', 'W01', 'S01', '包装单一', 1, 'U001', '2026-12-01 10:00:00', 'U001', '2026-12-01 09:00:00'),
    ('SP261202002', '2026-12-02', 'M-SP2', 'W02', 'S01', '包装单二', 1, 'U001', '2026-12-02 10:00:00', 'U001', '2026-12-02 09:00:00'),
    ('SP261203003', '2026-12-03', 'M-SP3', 'W01', 'S02', '包装单三', 0, NULL, NULL, 'U002', '2026-12-03 09:00:00');
INSERT INTO SetPackageParentGoods (SetPackageID, SetPackageParentGoodsID, Goods_No, Size_Class, Quantity, DpPrice, UnitPrice, Discount, `Explain`) VALUES
    ('SP261201001', 'SP2612010010001', 'P001', 'C1', 4, 200, 120, 0.6, NULL),
    ('SP261201001', 'SP2612010010002', 'P002', 'C1', 2, 300, 180, 0.6, NULL),
    ('SP261202002', 'SP2612020020001', 'P001', 'C1', 2, 200, 120, 0.6, NULL),
    ('SP261203003', 'SP2612030030001', 'P002', 'C1', 1, 300, 180, 0.6, NULL);
INSERT INTO SetPackageParentDetail (SetPackageParentGoodsID, ColorID, Quantity, S1, S2, S3) VALUES
    ('SP2612010010001', '01', 2, 1, 1, 0), ('SP2612010010001', '02', 2, 0, 1, 1),
    ('SP2612010010002', '01', 1, 0, 1, 0), ('SP2612010010002', '02', 1, 0, 0, 1),
    ('SP2612020020001', '01', 1, 0, 1, 0), ('SP2612020020001', '02', 1, 0, 1, 0),
    ('SP2612030030001', '01', 1, 0, 0, 1), ('SP2612030030001', '02', 0, 0, 0, 0);
INSERT INTO SetPackageChildGoods (SetPackageID, SetPackageChildGoodsID, ParentGoods_No, Goods_No, Size_Class, Quantity, DpPrice, UnitPrice, Discount, `Explain`) VALUES
    ('SP261201001', 'SP2612010010001', 'P001', 'C001', 'C1', 4, 100, 60, 0.6, NULL),
    ('SP261201001', 'SP2612010010002', 'P001', 'C002', 'C1', 4, 80, 50, 0.625, NULL),
    ('SP261201001', 'SP2612010010003', 'P002', 'C003', 'C1', 2, 150, 90, 0.6, NULL),
    ('SP261202002', 'SP2612020020001', 'P001', 'C001', 'C1', 2, 100, 60, 0.6, NULL),
    ('SP261202002', 'SP2612020020002', 'P001', 'C002', 'C1', 2, 80, 50, 0.625, NULL),
    ('SP261203003', 'SP2612030030001', 'P002', 'C003', 'C1', 1, 150, 90, 0.6, NULL);
INSERT INTO SetPackageChildDetail (SetPackageChildGoodsID, ColorID, Quantity, S1, S2, S3) VALUES
    ('SP2612010010001', '01', 2, 1, 1, 0), ('SP2612010010001', '02', 2, 0, 1, 1),
    ('SP2612010010002', '01', 2, 1, 1, 0), ('SP2612010010002', '02', 2, 0, 1, 1),
    ('SP2612010010003', '01', 1, 0, 1, 0), ('SP2612010010003', '02', 1, 0, 0, 1),
    ('SP2612020020001', '01', 1, 0, 1, 0), ('SP2612020020001', '02', 1, 0, 1, 0),
    ('SP2612020020002', '01', 1, 0, 1, 0), ('SP2612020020002', '02', 1, 0, 1, 0),
    ('SP2612030030001', '01', 1, 0, 0, 1), ('SP2612030030001', '02', 0, 0, 0, 0);

-- Unpack bills
INSERT INTO UnSetPackage (UnSetPackageID, UnPack_Date, Manual_ID, SetPackageID, Warehouse_No, Supply_No, Remark, Posted, PostUser, PostedDate, Operator, Input_Date, ModifyOperator, ModifyDate) VALUES
    ('UP261205001', '2026-12-05', 'M-UP1', 'SP261201001', 'W01', 'S01', '撤组单一', 0, NULL, NULL, 'U001', '2026-12-05 09:00:00', NULL, NULL),
    ('UP261206002', '2026-12-06', 'M-UP2', 'SP261202002', 'W02', 'S01', '撤组单二', 1, 'U001', '2026-12-06 10:00:00', 'U001', '2026-12-06 09:00:00', NULL, NULL),
    ('UP261207003', '2026-12-07', 'M-UP3', NULL, 'W02', 'S01', '撤组单三', 0, NULL, NULL, 'U002', '2026-12-07 09:00:00', NULL, NULL);
INSERT INTO UnSetPackageParentGoods (UnSetPackageID, UnSetPackageParentGoodsID, Goods_No, Size_Class, Quantity, DpPrice, UnitPrice, Discount, `Explain`) VALUES
    ('UP261205001', 'UP2612050010001', 'P001', 'C1', 2, 200, 120, 0.6, NULL),
    ('UP261206002', 'UP2612060020001', 'P001', 'C1', 2, 200, 120, 0.6, NULL),
    ('UP261207003', 'UP2612070030001', 'P002', 'C1', 1, 300, 180, 0.6, NULL);
INSERT INTO UnSetPackageParentDetail (UnSetPackageParentGoodsID, ColorID, Quantity, S1, S2, S3) VALUES
    ('UP2612050010001', '01', 1, 1, 0, 0), ('UP2612050010001', '02', 1, 0, 1, 0),
    ('UP2612060020001', '01', 1, 0, 1, 0), ('UP2612060020001', '02', 1, 0, 1, 0),
    ('UP2612070030001', '01', 1, 0, 0, 1), ('UP2612070030001', '02', 0, 0, 0, 0);
INSERT INTO UnSetPackageChildGoods (UnSetPackageID, UnSetPackageChildGoodsID, ParentGoods_No, Goods_No, Size_Class, Quantity, DpPrice, UnitPrice, Discount, `Explain`) VALUES
    ('UP261205001', 'UP2612050010001', 'P001', 'C001', 'C1', 2, 100, 60, 0.6, NULL),
    ('UP261205001', 'UP2612050010002', 'P001', 'C002', 'C1', 2, 80, 50, 0.625, NULL),
    ('UP261206002', 'UP2612060020001', 'P001', 'C001', 'C1', 2, 100, 60, 0.6, NULL),
    ('UP261206002', 'UP2612060020002', 'P001', 'C002', 'C1', 2, 80, 50, 0.625, NULL),
    ('UP261207003', 'UP2612070030001', 'P002', 'C003', 'C1', 1, 150, 90, 0.6, NULL);
INSERT INTO UnSetPackageChildDetail (UnSetPackageChildGoodsID, ColorID, Quantity, S1, S2, S3) VALUES
    ('UP2612050010001', '01', 1, 1, 0, 0), ('UP2612050010001', '02', 1, 0, 1, 0),
    ('UP2612050010002', '01', 1, 1, 0, 0), ('UP2612050010002', '02', 1, 0, 1, 0),
    ('UP2612060020001', '01', 1, 0, 1, 0), ('UP2612060020001', '02', 1, 0, 1, 0),
    ('UP2612060020002', '01', 1, 0, 1, 0), ('UP2612060020002', '02', 1, 0, 1, 0),
    ('UP2612070030001', '01', 1, 0, 0, 1), ('UP2612070030001', '02', 0, 0, 0, 0);
