namespace SysKobo { }
