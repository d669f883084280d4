-- The program's own tables (data source orcl_okitlhr): the launcher buttons, the launcher
-- parameters and the actions (entry points) this workstation may run.
CREATE TABLE IF NOT EXISTS DBB_LAUNCHER (
  SID INTEGER PRIMARY KEY, TEXT TEXT, enable TEXT DEFAULT '', TOOLTIP TEXT DEFAULT '',
  prg TEXT DEFAULT '', Param TEXT DEFAULT '', Clipboard TEXT DEFAULT '', options TEXT DEFAULT '',
  ParamOP TEXT DEFAULT '0', OTHERUSER INTEGER DEFAULT 0, pexit INTEGER DEFAULT 0, cert INTEGER DEFAULT 0,
  tabdup INTEGER DEFAULT 0, inform INTEGER DEFAULT 0, inloop INTEGER DEFAULT 0, hidemain TEXT DEFAULT '0',
  method TEXT DEFAULT '', class TEXT DEFAULT '', wstate INTEGER DEFAULT 0, wtitle TEXT DEFAULT '',
  menutitle TEXT DEFAULT '', menuprg TEXT DEFAULT '', menuparam TEXT DEFAULT '',
  App INTEGER DEFAULT 0, MLEVEL INTEGER DEFAULT 0);

CREATE TABLE IF NOT EXISTS DBB_PARAM (
  PKEY TEXT PRIMARY KEY, VALUE1 TEXT, VALUE2 TEXT, ERRMSG TEXT);

CREATE TABLE IF NOT EXISTS dbb_action (
  idx INTEGER PRIMARY KEY, method TEXT, options TEXT, title TEXT, imageno INTEGER DEFAULT 0,
  class TEXT DEFAULT '', dllpath TEXT DEFAULT '', akbn INTEGER DEFAULT 0, umuflg INTEGER DEFAULT 1);

-- Buttons per launcher tab.
INSERT OR REPLACE INTO DBB_PARAM (PKEY, VALUE1, VALUE2, ERRMSG) VALUES ('lmenu_cnt', '20', '', '');

-- SID n is button n: tab n / 20, row n % 20.
INSERT OR REPLACE INTO DBB_LAUNCHER (SID, TEXT, TOOLTIP, prg, Param) VALUES
  (0, 'フォルダを開く', 'プログラムのフォルダを開く', 'explorer.exe', '@@APP@@');
INSERT OR REPLACE INTO DBB_LAUNCHER (SID, TEXT, TOOLTIP, prg, Param, inform) VALUES
  (1, 'フォルダ(画面内)', 'プログラムのフォルダを画面内に開く', 'explorer.exe', '@@APP@@', 1000);
INSERT OR REPLACE INTO DBB_LAUNCHER (SID, TEXT, TOOLTIP, prg, options, inform) VALUES
  (2, 'ポータル', 'ポータルをタブで開く', 'http://localhost/', 'false', 1);
INSERT OR REPLACE INTO DBB_LAUNCHER (SID, TEXT, TOOLTIP, menutitle, menuprg, menuparam) VALUES
  (3, 'サブメニュー', '左クリックで一覧', 'ホームフォルダ^ポータル', 'explorer.exe^http://localhost/', '%HOME%^');
