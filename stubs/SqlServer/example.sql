-- The example invoicing database (Faktury) for the SQL Server stand-in used by this program's tests and demo; the stand-in runs this script on SQLite when its database file does not exist.
CREATE TABLE Documents (
    Id INTEGER NOT NULL PRIMARY KEY,
    Number NVARCHAR(30) NOT NULL,
    DocumentDate DATE NOT NULL,
    Note NVARCHAR(200) NULL,
    Amount DECIMAL(12,2) NOT NULL,
    Currency NVARCHAR(3) NOT NULL,
    AmountPLN DECIMAL(12,2) NOT NULL,
    CustomerName NVARCHAR(100) NOT NULL,
    CustomerEmail NVARCHAR(100) NULL,
    PaymentLink NVARCHAR(500) NULL,
    PaymentId NVARCHAR(100) NULL
);

INSERT INTO Documents (Id, Number, DocumentDate, Note, Amount, Currency, AmountPLN, CustomerName, CustomerEmail, PaymentLink, PaymentId) VALUES
(1, 'FV/1/01/2024', '2024-01-15', 'Usługi programistyczne - styczeń', 1230.00, 'PLN', 1230.00, 'Jan Kowalski', 'jan.kowalski@example.com', NULL, NULL),
(2, 'FV/2/01/2024', '2024-01-15', 'Licencja roczna', 4920.00, 'PLN', 4920.00, 'ACME Sp. z o.o.', 'ksiegowosc@acme.example.com', NULL, NULL),
(3, 'FV/3/01/2024', '2024-01-31', 'Konsultacje', 250.00, 'EUR', 1087.50, 'Anna Nowak', 'anna.nowak@example.com', NULL, NULL),
(4, 'FV/1/02/2024', '2024-02-12', 'Dostawa sprzętu', 18450.00, 'PLN', 18450.00, 'Budex S.A.', 'faktury@budex.example.com', '<PSP>https://pay.example.com/p/7f3a9c21</PSP>', '7f3a9c21'),
(5, 'FV/2/02/2024', '2024-02-29', NULL, 99.99, 'PLN', 99.99, 'Piotr Wiśniewski', 'piotr.wisniewski@example.com', NULL, NULL),
(6, 'FV/1/03/2024', '2024-03-05', 'Części zamienne', 1200.00, 'EUR', 5184.00, 'Euro Parts GmbH', 'billing@europarts.example.com', NULL, NULL),
(7, 'FV/2/03/2024', '2024-03-20', 'Serwis - marzec', 615.00, 'PLN', 615.00, 'ACME Sp. z o.o.', 'ksiegowosc@acme.example.com', NULL, NULL),
(8, 'FV/1/04/2024', '2024-04-02', 'Szkolenie online', 80.50, 'EUR', 346.15, 'Katarzyna Zielińska', NULL, NULL, NULL);
