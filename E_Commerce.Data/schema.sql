CREATE DATABASE ecommerce CHARACTER SET utf8mb4 COLLATE utf8mb4_turkish_ci;
USE ecommerce;

CREATE TABLE Department (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  Name VARCHAR(200) NOT NULL,
  IsValid BOOL NOT NULL DEFAULT 1,
  ParentDepartmentId INT NULL REFERENCES Department(Id)
);

CREATE TABLE ProductDefinition (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  Name VARCHAR(200) NOT NULL,
  Code VARCHAR(50),
  Barcode VARCHAR(50),
  Explanation TEXT,
  Price DECIMAL(18,2) NOT NULL DEFAULT 0,
  ExPrice DECIMAL(18,2) NOT NULL DEFAULT 0,
  TaxRate DECIMAL(5,2) NOT NULL DEFAULT 0,
  Stock INT NOT NULL DEFAULT 0,
  IsValid BOOL NOT NULL DEFAULT 1,
  ImagePath VARCHAR(200),
  DepartmentId INT NULL REFERENCES Department(Id)
);

CREATE TABLE Sale (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  Status INT NOT NULL,
  CustomerName VARCHAR(200) NOT NULL,
  SaleDate DATETIME NOT NULL,
  PaidAmount DECIMAL(18,2) NOT NULL DEFAULT 0
);

CREATE TABLE SaleDetail (
  Id INT AUTO_INCREMENT PRIMARY KEY,
  SaleId INT NOT NULL REFERENCES Sale(Id),
  ProductDefinitionId INT NOT NULL REFERENCES ProductDefinition(Id),
  Quantity INT NOT NULL,
  Price DECIMAL(18,2) NOT NULL,
  IsCancelled BOOL NOT NULL DEFAULT 0
);

INSERT INTO Department (Id, Name, ParentDepartmentId) VALUES
  (1, 'Giyim', NULL), (2, 'Kadın', 1), (3, 'Erkek', 1), (4, 'Elektronik', NULL), (5, 'Telefon', 4);

INSERT INTO ProductDefinition (Id, Name, Code, Barcode, Explanation, Price, ExPrice, TaxRate, Stock, DepartmentId) VALUES
  (1, 'Yazlık Elbise', 'ELB-01', '8690000000011', 'Pamuklu', 199.90, 249.90, 18, 12, 2),
  (2, 'Keten Gömlek', 'GMK-01', '8690000000028', NULL, 149.50, 149.50, 18, 7, 3),
  (3, 'Akıllı Telefon', 'TEL-01', '8690000000035', NULL, 4999.00, 5499.00, 18, 3, 5);

INSERT INTO Sale (Id, Status, CustomerName, SaleDate, PaidAmount) VALUES
  (1, 1, 'Ayşe Yılmaz', '2026-12-01 10:00', 0), (2, 2, 'Mehmet Demir', '2026-12-02 11:30', 0),
  (3, 3, 'Zeynep Kaya', '2026-12-03 09:15', 0), (4, 5, 'Ali Çelik', '2026-12-04 14:00', 0),
  (5, 9, 'Elif Şahin', '2026-12-05 16:45', 0), (6, 1, 'Can Öztürk', '2026-12-06 12:00', 548.90);

INSERT INTO SaleDetail (SaleId, ProductDefinitionId, Quantity, Price) VALUES
  (1, 1, 1, 199.90), (1, 2, 2, 149.50), (2, 3, 1, 4999.00), (2, 2, 1, 149.50),
  (3, 1, 2, 199.90), (3, 3, 1, 4999.00), (4, 2, 1, 149.50), (4, 1, 1, 199.90),
  (5, 3, 1, 4999.00), (5, 1, 1, 199.90), (6, 1, 1, 199.90), (6, 2, 1, 349.00);
