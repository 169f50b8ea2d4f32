/*
 * Stand-in for the maker's f5fhexfh.dll under Mono (mapped by Pelvitia.COBOL.Runtime.dll.config):
 * ExternalFileHandler calls JMP5CLEX with the handler's entry point, which JMP5VIOSF found with
 * GetProcAddress, and JMP5CLEX hands the call on to that entry with the function number, the
 * 100-byte control block, the key area, the record area and the encoded file name.
 */
#include <stdint.h>

typedef uint32_t (*exfh_entry)(uint16_t funcnum, unsigned char *fcd, unsigned char *keydef,
                               unsigned char *record, unsigned char *filename);

uint32_t JMP5CLEX(void *entry, uint16_t funcnum, unsigned char *fcd, unsigned char *keydef,
                  unsigned char *record, unsigned char *filename)
{
    return ((exfh_entry)entry)(funcnum, fcd, keydef, record, filename);
}
