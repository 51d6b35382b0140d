/*
 * Stand-in for Windows Explorer: a native program that waits until it is killed. Built into
 * stubs/bin/explorer, so that Process.GetProcessesByName("explorer") finds it.
 */
#include <unistd.h>

int main(void)
{
	for (;;)
		pause();
}
