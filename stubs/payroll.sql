-- Stand-in for the payroll system's database: the tables that the payroll sync writes, in MariaDB's
-- dialect.
CREATE TABLE Employees (
    EmployeeCode INT PRIMARY KEY,
    HRStatusCode INT,
    ResignationCode INT,
    ResignationDate DATETIME
);

CREATE TABLE EmployeesExtend (
    EmployeeExtendCode INT PRIMARY KEY,
    LastStartDate DATETIME,
    TempResignationDateUse INT,
    TempResignationDate DATETIME,
    TempResignationDateHijri VARCHAR(10)
);

-- One status change an employee a day.
CREATE TABLE ChangeHRStatus (
    EmployeeCode INT NOT NULL,
    NewStatus INT,
    EffectDate DATETIME NOT NULL,
    EffectDateHijri VARCHAR(10),
    MyComment VARCHAR(500),
    RecordAddBy VARCHAR(50),
    RecordAddDate DATETIME,
    ResignationRequestNumber INT,
    MDT DATETIME,
    OldStatus INT,
    PRIMARY KEY (EmployeeCode, EffectDate)
);

CREATE TABLE LoansRequests (
    Serial INT PRIMARY KEY,
    EmployeeCode INT,
    RequestDate DATETIME,
    RequestDateHijri VARCHAR(10),
    RequestReason VARCHAR(500),
    LoanAmount DECIMAL(18,3),
    NumberOfInstallments INT,
    RequestStatusCode INT,
    StepNumber INT,
    TrackCode INT,
    RecordAddBy VARCHAR(50),
    RecordAddDate DATETIME,
    RecordLastChangeBy VARCHAR(50),
    RecordChangeDate DATETIME,
    InstallmentLinkSerial INT,
    WebLinkSerial INT,
    MDT DATETIME,
    BandCode INT,
    CalculateNumber INT,
    InstallmentTypeCode INT
);

CREATE TABLE EmployeesSubContracts (
    Serial INT PRIMARY KEY,
    EmployeeCode INT,
    SubContractCode INT,
    SubContractDate DATETIME,
    SubContractExpireDate DATETIME,
    AssignmentTitle VARCHAR(500),
    RecordAddBy VARCHAR(50),
    RecordAddDate DATETIME,
    MDT DATETIME,
    BandCode INT,
    CurrencyCode INT,
    SalaryPayWayCode INT,
    Amount DECIMAL(18,3),
    SectionCode INT,
    CostCenter INT,
    Closed INT,
    SubContractPositionCode INT
);

CREATE TABLE BudgetAll (
    PYear INT NOT NULL,
    Period INT NOT NULL,
    SectionCode INT NOT NULL,
    PositionCode INT NOT NULL,
    Budget INT,
    MDT DATETIME,
    PRIMARY KEY (PYear, Period, SectionCode, PositionCode)
);

CREATE TABLE BudgetHistory (
    Id INT AUTO_INCREMENT PRIMARY KEY,
    PYear INT,
    Period INT,
    SectionCode INT,
    PositionCode INT,
    Budget INT,
    MDT DATETIME(6)
);
