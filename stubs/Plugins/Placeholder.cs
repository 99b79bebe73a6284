namespace KJson { }
