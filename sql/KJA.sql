-- KJA数据库结构: 数据库KJA和KJABak, 固定的表, 以及备份/恢复的存储过程
-- 各矿井/通道/传感器的表(sensorinfo_dat, RecentAverageSensorData, SensorValue)由客户端的传感器配置建立
CREATE DATABASE KJA
GO
CREATE DATABASE KJABak
GO
CREATE TABLE KJA.dbo.sensortype (SensorType INT, SensorTypeChName NVARCHAR(50))
GO
CREATE TABLE KJABak.dbo.BakInfo (FileName NVARCHAR(255), FilePath NVARCHAR(255), BakTime DATETIME)
GO
USE KJABak
GO
CREATE PROCEDURE KJABackUp_pubs @Device_Name VARCHAR(255), @DiskPath VARCHAR(255)
AS
BACKUP DATABASE KJA TO DISK = @DiskPath
GO
CREATE PROCEDURE KJARestore_pubs @DiskPath VARCHAR(255)
AS
RESTORE DATABASE KJA FROM DISK = @DiskPath WITH REPLACE
GO
