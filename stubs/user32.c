/* Stand-in for Windows' user32.dll: the two calls that the launcher makes, printing what they were asked.
   The build makes it libuser32.so beside launcher.exe, where Mono finds it for [DllImport("user32.dll")]. */
#include <stdio.h>

void *GetActiveWindow(void)
{
    printf("user32: GetActiveWindow\n");
    fflush(stdout);
    return (void *)1;
}

int ShowWindow(void *hwnd, int cmd)
{
    printf("user32: ShowWindow %p %d\n", hwnd, cmd);
    fflush(stdout);
    return 1;
}
