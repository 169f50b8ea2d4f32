/*
 * Stand-in for the maker's f5fhlanp.dll under Mono (mapped by Pelvitia.COBOL.Runtime.dll.config).
 * Management.yInitializeRunEnvironment calls inccount(0) once when a process's COBOL run
 * environment is set up; this counts those set-ups and returns the new count.
 */
static int count;

int inccount(int arg)
{
    (void)arg;
    return __sync_add_and_fetch(&count, 1);
}
