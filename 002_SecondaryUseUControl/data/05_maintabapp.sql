-- UseDBAccess.MainTabApp: a launcher button per entry point (tabs メニュー3 to メニュー7), the
-- dbb_action rows of its tab loaders, and the tables its jobs read.
-- Swap_Rows_and_Columns has no button: it needs the grid of the grid menu that starts it.

-- doc_Load: the documents of the 文書一覧 tab; DBEdit2 edits this table.
CREATE TABLE IF NOT EXISTS DBB_DOCUMENT (
  SID INTEGER PRIMARY KEY, TITLE TEXT, FILEPATH TEXT, REMARKS TEXT DEFAULT '');
INSERT OR REPLACE INTO DBB_DOCUMENT (SID, TITLE, FILEPATH, REMARKS) VALUES
  (1, '設定ファイル', '@@APP@@\SecondaryUse.ini', 'プログラムの設定');

-- Office2Txt: the import target of its result tab (button text OFFICE_TXT@…).
CREATE TABLE IF NOT EXISTS OFFICE_TXT (FILENAME TEXT, PLACE TEXT, TEXT TEXT);

INSERT OR REPLACE INTO DBB_LAUNCHER (SID, TEXT, TOOLTIP, prg, class, method, Param, options) VALUES
  (40, 'テーブル編集', '文書一覧の登録', 'UseDBAccess.dll', 'UseDBAccess.MainTabApp', 'DBEdit2', '', '^orcl_okitlhr^DBB_DOCUMENT^文書の登録^SID'),
  (41, 'テーブル編集(引数)', '起動引数: データソース テーブル 表題 並び順', 'UseDBAccess.dll', 'UseDBAccess.MainTabApp', 'DBEdit', '', ''),
  (60, 'ワードパッド', 'テキストの編集', 'UseDBAccess.dll', 'UseDBAccess.MainTabApp', 'WordPad_Load', '', ''),
  (42, 'SQLiteファイル作成', 'データソースのテーブルをSQLiteファイルに複写', 'UseDBAccess.dll', 'UseDBAccess.MainTabApp', 'Oracle2SQLite', '', ''),
  (120, 'アセンブリ一覧', 'exe/dll の公開メソッド一覧', 'UseDBAccess.dll', 'UseDBAccess.MainTabApp', 'Get_Assembly', '', ''),
  (121, '設定', '設定の編集 (保存して再起動)', 'UseDBAccess.dll', 'UseDBAccess.MainTabApp', 'HRINI_Load', 'RESTART', 'SecondaryUse'),
  (61, 'OFFICE_TXT@Office文書検索', 'Excel/Word ファイルの文字検索', 'UseDBAccess.dll', 'UseDBAccess.MainTabApp', 'Office2Txt', '', ''),
  (62, '帳票印刷', '帳票の印刷', 'UseDBAccess.dll', 'UseDBAccess.MainTabApp', 'Report_Load', 'False', ''),
  (43, 'SQLモニタ', '実行中のSQLの監視', 'UseDBAccess.dll', 'UseDBAccess.MainTabApp', 'BBSQL_Load', '', ''),
  (80, '画像の圧縮', '画像ファイルの縮小と圧縮', 'UseDBAccess.dll', 'UseDBAccess.MainTabApp', 'PictureResize', '', ''),
  (81, '画像ビューア', '画像の表示', 'UseDBAccess.dll', 'UseDBAccess.MainTabApp', 'Image_LAUNCHER', '', ''),
  (100, '通常使うプリンタ', '通常使うプリンタの設定', 'UseDBAccess.dll', 'UseDBAccess.MainTabApp', 'Set_DefPrint', '', ''),
  (63, '文書一覧', '登録文書の一覧', 'UseDBAccess.dll', 'UseDBAccess.MainTabApp', 'doc_Load', '', 'orcl_okitlhr'),
  (101, 'メッセージ送信', 'サーバのセッションにメッセージを送信', 'UseDBAccess.dll', 'UseDBAccess.MainTabApp', 'MessageSend', '', 'localhost');

-- Tab loaders that check permission: any option (options NULL) is allowed.
INSERT OR REPLACE INTO dbb_action (idx, method, options, title, imageno, class, dllpath) VALUES
  (501, 'Get_Assembly', NULL, 'アセンブリ一覧', 7, 'UseDBAccess.MainTabApp', 'UseDBAccess.dll'),
  (502, 'BBSQL_Load', NULL, 'SQLモニタ', 8, 'UseDBAccess.MainTabApp', 'UseDBAccess.dll'),
  (503, 'Image_LAUNCHER', NULL, '画像ビューア', 9, 'UseDBAccess.MainTabApp', 'UseDBAccess.dll'),
  (504, 'doc_Load', NULL, '文書一覧', 10, 'UseDBAccess.MainTabApp', 'UseDBAccess.dll');
