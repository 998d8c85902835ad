using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: ComVisible(false)]
[assembly: Guid("5eeea50d-f43b-4cd4-9ffd-1a74fc881bd0")]
