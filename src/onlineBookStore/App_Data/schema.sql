-- The main store's database (SQLite), as StoreDataBaseEntities2 maps it. The first user to sign up (Id 1) is the admin.
CREATE TABLE Categories (Id INTEGER PRIMARY KEY AUTOINCREMENT, name TEXT);
CREATE TABLE Authors (Id INTEGER PRIMARY KEY AUTOINCREMENT, name TEXT);
CREATE TABLE Books (bookId INTEGER PRIMARY KEY AUTOINCREMENT, name TEXT, Author TEXT, unitPrice TEXT, quantity TEXT,
  category INTEGER REFERENCES Categories (Id), Class TEXT, image TEXT);
CREATE TABLE Users (Id INTEGER PRIMARY KEY AUTOINCREMENT, email TEXT, password TEXT);
CREATE TABLE Orders (orderId INTEGER PRIMARY KEY AUTOINCREMENT, cusId INTEGER REFERENCES Users (Id), date DATETIME, status TEXT);
CREATE TABLE orderDetails (Id INTEGER PRIMARY KEY AUTOINCREMENT, orderId INTEGER REFERENCES Orders (orderId),
  bookId INTEGER REFERENCES Books (bookId), quantity TEXT, total TEXT);
CREATE TABLE Receipts (ordId INTEGER PRIMARY KEY REFERENCES Orders (orderId), Amount TEXT, Dtae DATETIME);
CREATE TABLE Contacts (Id INTEGER PRIMARY KEY AUTOINCREMENT, name TEXT, email TEXT, message TEXT);
