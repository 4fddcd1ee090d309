CREATE SCHEMA dbo;

CREATE TABLE dbo.Persons (
    ID serial PRIMARY KEY,
    Firstname text,
    Lastname text,
    BirthDate date,
    Email text,
    IDNumber int,
    Nationalty text
);

CREATE TABLE dbo.Addresses (
    ID serial PRIMARY KEY,
    Street text,
    City text,
    ZIP text,
    PersonID int REFERENCES dbo.Persons (ID)
);
