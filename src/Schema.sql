-- Raltato database schema. clsDatabase runs it as the first-time script on a new local database
-- file (SQLite) and on the shared server (PostgreSQL); {IDENTITY} becomes each engine's
-- auto-numbered key and @login the login of the first user. Flags are integers 0 and 1.
CREATE TABLE IF NOT EXISTS Users (
    user_id {IDENTITY},
    login VARCHAR(255) NOT NULL,
    first_name VARCHAR(255) NOT NULL DEFAULT 'Raltato',
    last_name VARCHAR(255) NOT NULL DEFAULT 'User',
    user_group VARCHAR(255) NOT NULL DEFAULT '',
    administrator INTEGER NOT NULL DEFAULT 0,
    modify_projects INTEGER NOT NULL DEFAULT 1,
    modify_tasks INTEGER NOT NULL DEFAULT 1,
    modify_client_info INTEGER NOT NULL DEFAULT 1,
    generate_reports INTEGER NOT NULL DEFAULT 1
);
CREATE TABLE IF NOT EXISTS UserGroups (
    user_group VARCHAR(255) NOT NULL PRIMARY KEY
);
CREATE TABLE IF NOT EXISTS Clients (
    client_id {IDENTITY},
    name VARCHAR(255) NOT NULL DEFAULT '',
    contact VARCHAR(255) NOT NULL DEFAULT '',
    address TEXT NOT NULL DEFAULT '',
    phone VARCHAR(255) NOT NULL DEFAULT '',
    email VARCHAR(255) NOT NULL DEFAULT ''
);
CREATE TABLE IF NOT EXISTS Projects (
    project_id {IDENTITY},
    owner_user_id INTEGER NOT NULL DEFAULT 0,
    name VARCHAR(255) NOT NULL DEFAULT '',
    client_id INTEGER NOT NULL DEFAULT 0,
    description TEXT NOT NULL DEFAULT '',
    hours_in_budget FLOAT NOT NULL DEFAULT 0,
    billing_rate FLOAT NOT NULL DEFAULT 0,
    billing_unit INTEGER NOT NULL DEFAULT 0,
    report_color INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE IF NOT EXISTS Tasks (
    task_id {IDENTITY},
    project_id INTEGER NOT NULL,
    name VARCHAR(255) NOT NULL DEFAULT ''
);
-- A row with no group and user_id 0 opens the project to everyone (clsProject.LoadAccessSettings).
CREATE TABLE IF NOT EXISTS Access (
    project_id INTEGER NOT NULL,
    task_id INTEGER NOT NULL DEFAULT 0,
    user_group VARCHAR(255) NOT NULL DEFAULT '',
    user_id INTEGER NOT NULL DEFAULT 0
);
-- Each user's own view of a project (task_id 0) or task: shown or hidden, and list position.
CREATE TABLE IF NOT EXISTS UserProjects (
    user_id INTEGER NOT NULL,
    project_id INTEGER NOT NULL,
    task_id INTEGER NOT NULL DEFAULT 0,
    visible INTEGER NOT NULL DEFAULT 1,
    display_order INTEGER NOT NULL DEFAULT -1
);
-- Recorded time; the running block has no end_time.
CREATE TABLE IF NOT EXISTS Blocks (
    block_id {IDENTITY},
    user_id INTEGER NOT NULL,
    project_id INTEGER NOT NULL,
    task_id INTEGER NOT NULL DEFAULT 0,
    start_time TIMESTAMP NOT NULL,
    end_time TIMESTAMP NULL,
    notes TEXT NOT NULL DEFAULT ''
);
CREATE TABLE IF NOT EXISTS Company (
    company_id INTEGER NOT NULL PRIMARY KEY,
    name VARCHAR(255) NOT NULL DEFAULT '',
    address TEXT NOT NULL DEFAULT '',
    phone VARCHAR(255) NOT NULL DEFAULT '',
    email VARCHAR(255) NOT NULL DEFAULT ''
);
-- Raised by every change to projects or tasks, so that other copies of the program reload them.
CREATE TABLE IF NOT EXISTS Revision (
    revision INTEGER NOT NULL
);
INSERT INTO Revision (revision) SELECT 0 WHERE NOT EXISTS (SELECT 1 FROM Revision);
INSERT INTO Company (company_id) SELECT 1 WHERE NOT EXISTS (SELECT 1 FROM Company);
INSERT INTO Users (login, administrator) SELECT @login, 1 WHERE NOT EXISTS (SELECT 1 FROM Users);
