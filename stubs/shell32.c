/* Stand-in for shell32.dll's FindExecutable (Windows shell, not on this machine): a file that may
   be run is its own application, a "#!" script's is its interpreter. */
#include <stdio.h>
#include <string.h>
#include <sys/stat.h>

int FindExecutable(const char *file, const char *directory, char *result)
{
    struct stat st;
    char line[260] = "";
    FILE *f;

    if (stat(file, &st) != 0)
        return 2; /* SE_ERR_FNF */
    if (S_ISREG(st.st_mode) && (st.st_mode & 0111))
    {
        snprintf(result, 260, "%s", file);
        return 33;
    }
    if ((f = fopen(file, "r")) != NULL)
    {
        if (fgets(line, sizeof line, f) == NULL)
            line[0] = '\0';
        fclose(f);
    }
    if (strncmp(line, "#!", 2) != 0 || sscanf(line + 2, " %259s", result) != 1)
        return 31; /* SE_ERR_NOASSOC */
    return 33;
}
