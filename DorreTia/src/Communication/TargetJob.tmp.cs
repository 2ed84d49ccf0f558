namespace DorreTia.Communication { public enum TargetJob : byte { UpdateOSD = 200 } }
