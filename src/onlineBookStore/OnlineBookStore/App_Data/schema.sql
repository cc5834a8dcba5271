-- The earlier store's database (SQLite), as Models/Model.ssdl describes it. No page creates an admin: see the README.
CREATE TABLE Admin (id INTEGER PRIMARY KEY AUTOINCREMENT, a_userName TEXT, a_password TEXT);
CREATE TABLE User (c_Id INTEGER PRIMARY KEY AUTOINCREMENT, uName TEXT, uPassword TEXT, uCreditCardNo TEXT, uAddress TEXT, uContactNo TEXT);
CREATE TABLE Product (p_Id INTEGER PRIMARY KEY AUTOINCREMENT, BookTitle TEXT, BookAuthor TEXT, BookImage TEXT, BookPrice TEXT);
CREATE TABLE OrderBook (Id INTEGER PRIMARY KEY AUTOINCREMENT, orderNo INTEGER NOT NULL,
  customer_ID INTEGER NOT NULL REFERENCES User (c_Id), product_ID INTEGER NOT NULL REFERENCES Product (p_Id));
