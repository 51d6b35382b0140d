/*
 * Stand-in for the Windows shell's shell32.dll: SHChangeNotify only prints to standard error
 * what it was told. Built into stubs/bin/libshell32.so, which Mono loads for
 * [DllImport("shell32.dll")] when stubs/bin is on LD_LIBRARY_PATH.
 */
#include <stdio.h>

void SHChangeNotify(int eventId, unsigned int flags, const void *item1, const void *item2)
{
	fprintf(stderr, "SHChangeNotify eventId=0x%08x flags=0x%x item1=%p item2=%p\n",
		(unsigned int)eventId, flags, item1, item2);
}
