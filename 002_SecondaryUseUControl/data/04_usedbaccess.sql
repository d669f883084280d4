-- UseDBAccess's tables (data source orcl_okitlhr; orcl_rentanex and errorlog use the same file):
-- the grid menus, the reports, the stored queries, favourites, printers, and a sample table.

-- Grid context menu (SuccessionMenu) and report list (fReport). app0/app: template or program
-- (app0 under the personal folder, app under the program folder); para/columns: placeholders and
-- the grid columns that fill them ("*" = every column); options: program arguments, or the
-- Excel list columns; SLIST/GLIST/MATOME/PRINTOUT/COPIES/TOPADRS/LISTROW: Office output settings;
-- RUNSQL "group,name" of DBB_SQL (or, with a patient number, "SQLID,data source" of P_SQL) for
-- the report list, whose group is GROUPS (none: the launcher's 帳票印刷 button).
CREATE TABLE IF NOT EXISTS DBB_PMENU (
  SID INTEGER PRIMARY KEY, GTITLE TEXT DEFAULT '', TITLE TEXT, MLEVEL INTEGER DEFAULT 0,
  COLUMNS TEXT DEFAULT '', PARA TEXT DEFAULT '', APP0 TEXT DEFAULT '', APP TEXT DEFAULT '',
  OPTIONS TEXT DEFAULT '', CLIPBOARD TEXT DEFAULT '', UMUFLG INTEGER DEFAULT 1, GROUPS TEXT,
  HPCODE TEXT, PCODE TEXT, UCODE TEXT, DEPCODE TEXT, WARDCODE TEXT, RUNSQL TEXT,
  SLIST INTEGER DEFAULT 0, GLIST INTEGER DEFAULT 0, MATOME INTEGER DEFAULT 0,
  PRINTOUT INTEGER DEFAULT 0, COPIES INTEGER DEFAULT 1, TOPADRS TEXT DEFAULT 'A', LISTROW TEXT DEFAULT '');

INSERT OR REPLACE INTO DBB_PMENU (SID, GTITLE, TITLE, MLEVEL, COLUMNS, PARA, APP, RUNSQL, GLIST, PRINTOUT) VALUES
  (101, '帳票', '患者票(Word)', 0, '患者番号,氏名', '@PTNO@,@NAME@', '@@APP@@\Templates\Report.docx', 'REPORT,1患者一覧', 1, 1);
INSERT OR REPLACE INTO DBB_PMENU (SID, GTITLE, TITLE, MLEVEL, COLUMNS, PARA, APP, RUNSQL, GROUPS, SLIST, GLIST, PRINTOUT, OPTIONS, TOPADRS, LISTROW) VALUES
  (102, '帳票', '患者一覧(Excel)', 0, '患者番号,氏名', '@PTNO@,@NAME@', '@@APP@@\Templates\Report.xlsx', 'REPORT,1患者一覧', NULL, 2, 0, 1, '@@NO@@,患者番号,氏名,生年月日', 'A', '20,25,5');
INSERT OR REPLACE INTO DBB_PMENU (SID, GTITLE, TITLE, MLEVEL, COLUMNS, PARA, APP, OPTIONS, CLIPBOARD) VALUES
  (103, '', '外部プログラム', 0, '患者番号,氏名', '@@患者番号@@,@@氏名@@', 'explorer.exe', 'patient=@@患者番号@@', '患者番号をコピーしました');
INSERT OR REPLACE INTO DBB_PMENU (SID, GTITLE, TITLE, MLEVEL, COLUMNS, PARA, APP) VALUES
  (104, '', '画像を開く', 0, '画像', '@@画像@@', '@@APP@@/BlobTmp/image.png');
INSERT OR REPLACE INTO DBB_PMENU (SID, GTITLE, TITLE, MLEVEL, COLUMNS, PARA, APP, OPTIONS) VALUES
  (105, '', '管理者メニュー', 9, '患者番号', '@@患者番号@@', 'explorer.exe', '@@患者番号@@');
INSERT OR REPLACE INTO DBB_PMENU (SID, GTITLE, TITLE, MLEVEL, COLUMNS, PARA, APP, OPTIONS) VALUES
  (106, '', '一覧の全項目', 0, '*,患者一覧', '*', 'explorer.exe', '氏名');
INSERT OR REPLACE INTO DBB_PMENU (SID, GTITLE, TITLE, MLEVEL, COLUMNS, PARA, APP, RUNSQL, GROUPS, GLIST, PRINTOUT) VALUES
  (107, '', '患者票(全員)', 0, '患者番号,氏名', '@PTNO@,@NAME@', '@@APP@@\Templates\Report.docx', 'REPORT,1患者一覧', NULL, 0, 1),
  (108, '', '患者検索(Word)', 0, '患者番号,氏名', '@PTNO@,@NAME@', '@@APP@@\Templates\Report.docx', 'REPORT,1患者検索', NULL, 0, 1),
  (109, '', '患者票(患者)', 0, '患者番号,氏名', '@PTNO@,@NAME@', '@@APP@@\Templates\Report.docx', '1,orcl_okitlhr', 'PATIENT', 0, 1);

-- Stored queries: fReport (RUNSQL group,name; the first character of SQL_NAME is the DB_NO of
-- DBB_DBMS) and formView2's query list. <p>name</p> marks a parameter the user fills.
CREATE TABLE IF NOT EXISTS DBB_SQL (
  SID INTEGER PRIMARY KEY, SQL_GROUP TEXT, SQL_NAME TEXT, SQL_CMD TEXT, SQL_CMD2 TEXT DEFAULT '',
  SQL_CMD3 TEXT DEFAULT '', SQL_DEL INTEGER DEFAULT 0);
INSERT OR REPLACE INTO DBB_SQL (SID, SQL_GROUP, SQL_NAME, SQL_CMD) VALUES
  (1, 'REPORT', '1患者一覧', 'select 患者番号, 氏名, 生年月日 from T_SAMPLE order by 患者番号');
INSERT OR REPLACE INTO DBB_SQL (SID, SQL_GROUP, SQL_NAME, SQL_CMD) VALUES
  (2, 'REPORT', '1患者検索', 'select 患者番号, 氏名, 生年月日 from T_SAMPLE where 氏名 like ''%<p>氏名</p>%'' order by 患者番号');
INSERT OR REPLACE INTO DBB_SQL (SID, SQL_GROUP, SQL_NAME, SQL_CMD) VALUES
  (3, 'SAMPLE', '1画像つき一覧', 'select 患者番号, 氏名, 画像 from T_SAMPLE order by 患者番号');

-- Patient queries (fReport with a patient number): <p>SQLParam1..4</p> = patient, ward, dept, group,
-- bound as parameters.
CREATE TABLE IF NOT EXISTS P_SQL (
  SQLID INTEGER PRIMARY KEY, SQLCMD TEXT, SQLCMD2 TEXT DEFAULT '', SQLCMD3 TEXT DEFAULT '',
  PARAMS INTEGER DEFAULT 0, SQLHIDE TEXT DEFAULT '', SQLDEL INTEGER DEFAULT 0);
INSERT OR REPLACE INTO P_SQL (SQLID, SQLCMD, PARAMS) VALUES
  (1, 'select 患者番号, 氏名, 生年月日 from T_SAMPLE where 患者番号 = <p>SQLParam1</p>', 1);

-- Data sources of the stored queries (DB_NO = first character of SQL_NAME), and the SQL
-- monitor's servers (DB_TYPE 2 with DB_APP, its label; DB_NAME host/database): the Oracle
-- stand-in on the local PostgreSQL of stubs/postgres/setup.sh.
CREATE TABLE IF NOT EXISTS DBB_DBMS (
  DB_NO TEXT PRIMARY KEY, DB_TYPE INTEGER, DB_CONNECT INTEGER DEFAULT 0, DB_DRIVER TEXT DEFAULT '',
  DB_HOST TEXT DEFAULT '', DB_NAME TEXT, DB_UID TEXT DEFAULT '', DB_PWD TEXT DEFAULT '',
  db_timeout INTEGER DEFAULT 30, DB_URL TEXT DEFAULT '', DB_APP TEXT);
INSERT OR REPLACE INTO DBB_DBMS (DB_NO, DB_TYPE, DB_NAME) VALUES ('1', 5, '@@APP@@\SecondaryUse.db');
INSERT OR REPLACE INTO DBB_DBMS (DB_NO, DB_TYPE, DB_NAME, DB_UID, DB_PWD, DB_APP) VALUES
  ('2', 2, 'localhost/enterprise', 'enterprise', 'enterprise', 'enterprise');

-- Printers of each workstation (formView6); TERMNAME is the workstation's host name, which
-- @@HOST@@ stands for until the data file is made.
CREATE TABLE IF NOT EXISTS T_PRINTERINFO (
  TERMNAME TEXT, PNAME TEXT, DEFPRINT TEXT DEFAULT '', SOURCENAME TEXT DEFAULT '', PAPERNAME TEXT DEFAULT '',
  LANDSCAPE TEXT DEFAULT '', PORTNAME TEXT DEFAULT '', DUPLEX TEXT DEFAULT '', DRIVERNAME TEXT DEFAULT '',
  STATUS TEXT DEFAULT '', PRIMARY KEY (TERMNAME, PNAME));
INSERT OR REPLACE INTO T_PRINTERINFO (TERMNAME, PNAME, PAPERNAME, PORTNAME, DRIVERNAME) VALUES
  ('@@HOST@@', 'PDF', 'A4', 'PDF:', 'Generic PDF');
INSERT OR REPLACE INTO T_PRINTERINFO (TERMNAME, PNAME, PAPERNAME, PORTNAME, DRIVERNAME) VALUES
  ('@@HOST@@', 'Label', 'A6', 'USB001', 'Generic Label');

-- Favourite queries per user (Succession02 adds, Succession04 removes).
CREATE TABLE IF NOT EXISTS dbb_favorite (
  user_id TEXT, sid TEXT, sql_group TEXT, sql_name TEXT, sql_term TEXT, PRIMARY KEY (user_id, sid));

-- Grid jump menu of the Succession views: they show the window titled wtitle (a para name takes
-- the row's value) in the main window, ping 1: the host must answer first.
CREATE TABLE IF NOT EXISTS DBB_GMENU (
  sid INTEGER PRIMARY KEY, title TEXT, wtitle TEXT, para TEXT DEFAULT '', columns TEXT DEFAULT '',
  ping TEXT DEFAULT '0', inform INTEGER DEFAULT 500, inloop INTEGER DEFAULT 2, mlevel INTEGER DEFAULT 0);
INSERT OR REPLACE INTO DBB_GMENU (sid, title, wtitle, para, columns, ping) VALUES
  (1, 'ホストへ接続', 'host', 'host', 'ホスト', '1');

-- Runs of stored queries (fReport's access log; data source errorlog).
CREATE TABLE IF NOT EXISTS DBB_ACCESSLOG (
  logdate TEXT, autoprint TEXT, kbn TEXT, sqlno TEXT, sqltext TEXT, caption TEXT, user_id TEXT, term TEXT);

-- Sample data the reports and the grid menus work on; T_IMPORT receives grid imports (TABLE@…).
CREATE TABLE IF NOT EXISTS T_SAMPLE (患者番号 TEXT PRIMARY KEY, 氏名 TEXT, 生年月日 TEXT, ホスト TEXT, 画像 BLOB);
INSERT OR REPLACE INTO T_SAMPLE VALUES ('0001', '山田 太郎', '1960/04/01', 'localhost', x'89504E470D0A1A0A');
INSERT OR REPLACE INTO T_SAMPLE VALUES ('0002', '佐藤 花子', '1975/11/23', 'localhost', x'89504E470D0A1A0A');
INSERT OR REPLACE INTO T_SAMPLE VALUES ('0003', '鈴木 一郎', '1988/07/07', 'localhost', x'89504E470D0A1A0A');
CREATE TABLE IF NOT EXISTS T_IMPORT (患者番号 TEXT, 氏名 TEXT, 生年月日 TEXT);
