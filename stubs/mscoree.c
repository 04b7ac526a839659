/* Stand-in for mscoree.dll's GetCORSystemDirectory: gives this library's folder, where ngen.exe lies. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <string.h>

int GetCORSystemDirectory(unsigned short *buffer, int size, int *written)
{
	Dl_info info;
	dladdr((void *)GetCORSystemDirectory, &info);
	int length = strrchr(info.dli_fname, '/') + 1 - info.dli_fname;
	if (length >= size)
		return 0x8007007A;
	for (int i = 0; i < length; i++)
		buffer[i] = (unsigned char)info.dli_fname[i];
	buffer[length] = 0;
	*written = length + 1;
	return 0;
}
