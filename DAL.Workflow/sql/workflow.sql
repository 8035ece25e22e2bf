-- The workflow database in MariaDB's dialect (the stand-in for SQL Server): the tables the jobs read,
-- the overtime grid view and its procedures, and JOB_OFFER_REQUEST as the migrations before
-- updateJobOfferRequest left it. A procedure's parameters hide columns of the same name, so every
-- column in them is qualified.
CREATE TABLE Employees (
    EmployeeCode INT PRIMARY KEY,
    EmployeeNameAr VARCHAR(150),
    EmployeeNameEn VARCHAR(150),
    SectionCode INT,
    LevelCode INT
);

CREATE TABLE WF_MasterRequests (
    MasterRequestCode INT PRIMARY KEY,
    RequestTypeCode INT NOT NULL,
    EmployeeCode INT NOT NULL,
    RequestDate DATETIME,
    RequestDateHijri VARCHAR(10),
    CreationDate DATETIME,
    TrackCode INT,
    RequestStatusId TINYINT UNSIGNED,
    CreatedBy INT,
    CurrentStepUserId INT,
    IsMainRequest BOOLEAN NOT NULL DEFAULT 0,
    IsForEmployee BOOLEAN NOT NULL DEFAULT 0,
    DepartmentApproval BOOLEAN NOT NULL DEFAULT 0,
    Canceled BOOLEAN,
    CancelRequestNumber INT,
    IsSynced BOOLEAN NOT NULL DEFAULT 0
);

CREATE TABLE WF_OverTimeRequests (
    MasterRequestCode INT PRIMARY KEY,
    OverTimeDate DATE NOT NULL,
    Hours DECIMAL(5,2) NOT NULL,
    WeekFormId BIGINT,
    IsApprovedUnitVariable INT NOT NULL DEFAULT 0
);

CREATE TABLE WF_AssignmentRequests (
    MasterRequestCode INT PRIMARY KEY,
    Notes VARCHAR(500),
    ContractStartDate DATETIME,
    ContractEndDate DATETIME,
    SubContractCode INT,
    CurrencyCode INT,
    SalaryPayWayCode INT,
    BandCode INT,
    Amount DECIMAL(18,3),
    SectionCode INT,
    CostCenter INT,
    ProjectCode INT,
    PositionCode INT
);

CREATE TABLE WF_SocialCareTypes (
    SocialCareTypeCode INT PRIMARY KEY,
    EmployeePercentage DECIMAL(5,2),
    BandCode INT
);

CREATE TABLE WF_SocialCareRequest (
    MasterRequestCode INT PRIMARY KEY,
    SocialCareTypeCode INT,
    Cost DECIMAL(18,3),
    LoanInstallments INT,
    CalculateNumber INT,
    Notes VARCHAR(500)
);

CREATE TABLE WF_BackToWorkRequest (
    MasterRequestCode INT PRIMARY KEY,
    BackToWorkDate DATETIME,
    BackToWorkDateHijri VARCHAR(10),
    Notes VARCHAR(500)
);

CREATE TABLE WF_ManpowerBudgetRequest (
    MasterRequestCode INT PRIMARY KEY,
    PYear INT,
    Period INT,
    SectionCode INT
);

CREATE TABLE WF_ManpowerBudgetRequestDetails (
    Id INT AUTO_INCREMENT PRIMARY KEY,
    MasterRequestCode INT,
    PositionCode INT,
    Budget INT
);

CREATE TABLE WF_VacationPlan (
    VacationPlanId INT AUTO_INCREMENT PRIMARY KEY,
    EmployeeCode INT NOT NULL,
    Year INT NOT NULL,
    Month INT NOT NULL,
    Days INT,
    UpdatedBy VARCHAR(150),
    UNIQUE (EmployeeCode, Year, Month),
    FOREIGN KEY (EmployeeCode) REFERENCES Employees (EmployeeCode)
);

CREATE TABLE JOB_OFFER_REQUEST (
    ID INT PRIMARY KEY,
    MASTER_REQUEST_CODE INT
);

CREATE VIEW WF_OverTimeRequestsGrid AS
SELECT m.MasterRequestCode, m.RequestTypeCode, m.EmployeeCode, e.EmployeeNameAr AS EmployeeName,
       m.RequestStatusId, m.CreatedBy, m.CurrentStepUserId, m.IsMainRequest, m.IsForEmployee,
       o.OverTimeDate, o.Hours, o.WeekFormId, o.IsApprovedUnitVariable
FROM WF_MasterRequests m
INNER JOIN WF_OverTimeRequests o ON o.MasterRequestCode = m.MasterRequestCode
INNER JOIN Employees e ON e.EmployeeCode = m.EmployeeCode;

DELIMITER //
-- One page of overtime requests: a NULL parameter does not filter; SortDirection 'ASC' sorts by
-- overtime date oldest first, anything else newest first. FreeForWeekForm also takes the requests
-- linked to no week form.
CREATE PROCEDURE OverTimeRequest_GetPage(IN FreeForWeekForm BOOLEAN, IN RequestTypeCode INT, IN EmployeeCode INT,
    IN RequestStatus TINYINT UNSIGNED, IN WeekFormId BIGINT, IN IsApprovedUnitVariable INT,
    IN SortDirection VARCHAR(4), IN PageNumber INT, IN PageSize INT)
BEGIN
    DECLARE Skipped INT DEFAULT (PageNumber - 1) * PageSize;
    SELECT g.* FROM WF_OverTimeRequestsGrid g
    WHERE g.RequestTypeCode = RequestTypeCode
      AND (EmployeeCode IS NULL OR g.EmployeeCode = EmployeeCode)
      AND (RequestStatus IS NULL OR g.RequestStatusId = RequestStatus)
      AND (WeekFormId IS NULL OR g.WeekFormId = WeekFormId OR FreeForWeekForm AND g.WeekFormId IS NULL)
      AND (IsApprovedUnitVariable IS NULL OR g.IsApprovedUnitVariable = IsApprovedUnitVariable)
    ORDER BY CASE WHEN SortDirection = 'ASC' THEN g.OverTimeDate END, g.OverTimeDate DESC, g.MasterRequestCode
    LIMIT Skipped, PageSize;
END//

CREATE PROCEDURE OverTimeRequest_GetFilteredList_Search(IN RequestTypeCode INT, IN EmployeeCode INT,
    IN RequestStatus TINYINT UNSIGNED, IN WeekFormId BIGINT, IN IsApprovedUnitVariable INT,
    IN SortDirection VARCHAR(4), IN PageNumber INT, IN PageSize INT)
CALL OverTimeRequest_GetPage(FALSE, RequestTypeCode, EmployeeCode, RequestStatus, WeekFormId,
    IsApprovedUnitVariable, SortDirection, PageNumber, PageSize)//

-- For a timesheet week form: the requests linked to it or free to be linked.
CREATE PROCEDURE OverTimeRequestTimeSheet_GetFilteredList_Get(IN RequestTypeCode INT, IN EmployeeCode INT,
    IN RequestStatus TINYINT UNSIGNED, IN WeekFormId BIGINT, IN IsApprovedUnitVariable INT,
    IN SortDirection VARCHAR(4), IN PageNumber INT, IN PageSize INT)
CALL OverTimeRequest_GetPage(TRUE, RequestTypeCode, EmployeeCode, RequestStatus, WeekFormId,
    IsApprovedUnitVariable, SortDirection, PageNumber, PageSize)//
DELIMITER ;

-- Sample rows that the example reads: two employees of section 10, their December 2026 plans, an
-- overtime request (type 5) and a budget request (type 1) for the payroll sync.
INSERT INTO Employees VALUES (1001, 'أحمد علي', 'Ahmed Ali', 10, 1), (1002, 'سارة حسن', 'Sara Hassan', 10, 1);
INSERT INTO WF_VacationPlan (EmployeeCode, Year, Month, Days) VALUES (1001, 2026, 12, 5), (1002, 2026, 12, 3);
INSERT INTO WF_MasterRequests (MasterRequestCode, RequestTypeCode, EmployeeCode, RequestStatusId, CreatedBy, DepartmentApproval)
VALUES (1, 5, 1001, 1, 1, 1), (2, 1, 1001, 1, 1, 1);
INSERT INTO WF_OverTimeRequests VALUES (1, '2026-12-03', 2.5, NULL, 1);
INSERT INTO WF_ManpowerBudgetRequest VALUES (2, 2026, 12, 10);
INSERT INTO WF_ManpowerBudgetRequestDetails (MasterRequestCode, PositionCode, Budget) VALUES (2, 7, 4);
