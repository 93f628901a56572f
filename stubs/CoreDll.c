/* Stand-in for the Windows CE sound device: the PlaySound export of CoreDll.DLL that Mines calls.
   Built by Mines.csproj with gcc into the exe's folder as CoreDll.DLL. It plays nothing and writes
   one line to standard error with the flags and the RIFF length of the WAV image it was given. */
#include <stdio.h>
#include <string.h>

int PlaySound(const unsigned char *sound, void *module, int flags)
{
    unsigned long length = 0;
    if (sound != NULL && memcmp(sound, "RIFF", 4) == 0)
        length = sound[4] | sound[5] << 8 | sound[6] << 16 | (unsigned long)sound[7] << 24;
    fprintf(stderr, "PlaySound: flags 0x%x, RIFF length %lu\n", flags, length);
    return 1;
}
