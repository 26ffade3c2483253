/* Stand-in for Windows' kernel32, the host: the three calls Program.cs imports, done with Linux's own. */
#define _GNU_SOURCE
#include <dirent.h>
#include <sched.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>

void *GetCurrentProcess(void)
{
    return (void *)-1;
}

int GetNumaNodeProcessorMask(unsigned short node, uint64_t *mask)
{
    char path[64];
    unsigned first, last;
    FILE *list;

    snprintf(path, sizeof path, "/sys/devices/system/node/node%u/cpulist", node);
    list = fopen(path, "r");
    if (list == NULL)
    {
        return 0;
    }
    *mask = 0;
    while (fscanf(list, "%u", &first) == 1)
    {
        last = first;
        fscanf(list, "-%u", &last);
        fgetc(list);
        for (; first <= last && first < 64; first++)
        {
            *mask |= 1ULL << first;
        }
    }
    fclose(list);
    return 1;
}

int SetProcessAffinityMask(void *process, uintptr_t mask)
{
    cpu_set_t set;
    DIR *tasks = opendir("/proc/self/task");
    struct dirent *task;
    int done = tasks != NULL;

    CPU_ZERO(&set);
    for (int cpu = 0; cpu < 8 * (int)sizeof mask; cpu++)
    {
        if (mask >> cpu & 1)
        {
            CPU_SET(cpu, &set);
        }
    }
    while (done && (task = readdir(tasks)) != NULL)
    {
        if (task->d_name[0] != '.')
        {
            done = sched_setaffinity(atoi(task->d_name), sizeof set, &set) == 0;
        }
    }
    if (tasks != NULL)
    {
        closedir(tasks);
    }
    return done;
}
