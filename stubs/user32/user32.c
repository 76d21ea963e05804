/* Stand-in for the Windows library user32.dll, which Mono on Linux doesn't have: it holds only
   SetProcessDPIAware, which Program.Main calls; the build puts it beside AutoSQL.exe as
   libuser32.so, where Mono looks for it. There is no DPI setting to make here. */
int SetProcessDPIAware(void)
{
    return 1;
}
