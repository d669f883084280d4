-- The database browser's entry points (DBBrowser.dll, class DBBrowser.MainTabApp): buttons on
-- launcher tab 2 (SID 20-24) and their actions.
INSERT OR REPLACE INTO DBB_LAUNCHER (SID, TEXT, TOOLTIP, prg, class, method) VALUES
  (20, 'DBブラウザ', 'データベースに接続してテーブルを見る', 'DBBrowser.dll', 'DBBrowser.MainTabApp', 'DBBrowser'),
  (21, 'コントロールテスト(タブ)', 'テスト画面をタブで開く', 'DBBrowser.dll', 'DBBrowser.MainTabApp', 'FormCtrlTestTabPage'),
  (22, 'コントロールテスト', 'テスト画面をダイアログで開く', 'DBBrowser.dll', 'DBBrowser.MainTabApp', 'FormCtrlTest'),
  (23, 'CSVを開く', 'CSVファイル(見出し行あり)を表で開く', 'DBBrowser.dll', 'DBBrowser.MainTabApp', 'OpenCsvFile'),
  (24, 'CSVを開く(見出しなし)', 'CSVファイル(見出し行なし)を表で開く', 'DBBrowser.dll', 'DBBrowser.MainTabApp', 'OpenCsvFileNoHead');

INSERT OR REPLACE INTO dbb_action (idx, method, options, title, class, dllpath) VALUES
  (40, 'DBBrowser', '', 'DBブラウザ', 'DBBrowser.MainTabApp', 'DBBrowser.dll'),
  (41, 'FormCtrlTestTabPage', '', 'コントロールテスト', 'DBBrowser.MainTabApp', 'DBBrowser.dll'),
  (42, 'FormCtrlTest', '', 'コントロールテスト', 'DBBrowser.MainTabApp', 'DBBrowser.dll'),
  (43, 'OpenCsvFile', '', 'CSV', 'DBBrowser.MainTabApp', 'DBBrowser.dll'),
  (44, 'OpenCsvFileNoHead', '', 'CSV', 'DBBrowser.MainTabApp', 'DBBrowser.dll');
