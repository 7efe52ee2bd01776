/*
 * Example native plugin for DLLPlugin (built as bin/Plugins/NativeExample.dll, a Linux shared library).
 * Receive gets the event text |botQQ||Name|<event>||key|value|... and writes its commands back, one a
 * line, fields split by '|': Info answers name, description, version and author; a group message that
 * starts with "echo " is answered in the group with the rest of its text.
 */
#include <stdio.h>
#include <string.h>

/* The value after |key| up to the next '|' (or up to the last '|' for the last key, Message). */
static void field(const char *msg, const char *key, char *out, size_t size, int last)
{
	char pat[64];
	snprintf(pat, sizeof pat, "|%s|", key);
	const char *v = strstr(msg, pat);
	out[0] = 0;
	if (!v)
		return;
	v += strlen(pat);
	const char *end = last ? strrchr(v, '|') : strchr(v, '|');
	size_t n = end && end >= v ? (size_t)(end - v) : strlen(v);
	if (n >= size)
		n = size - 1;
	memcpy(out, v, n);
	out[n] = 0;
}

void Receive(const char *msg, char *reply)
{
	char name[64], group[32], qq[32], text[4096];
	reply[0] = 0;
	field(msg, "Name", name, sizeof name, 0);
	if (strcmp(name, "Info") == 0) {
		strcpy(reply, "Info|Native example|Answers a group message that starts with \"echo \"|1.0|Tallenor");
	} else if (strcmp(name, "ReceiveClusterIM") == 0) {
		field(msg, "GroupNumber", group, sizeof group, 0);
		field(msg, "QQ", qq, sizeof qq, 0);
		field(msg, "Message", text, sizeof text, 1);
		if (strncmp(text, "echo ", 5) == 0) {
			for (char *c = text; *c; c++)
				if (*c == '\r' || *c == '\n')
					*c = ' ';
			snprintf(reply, 10240, "SendClusterMessage|%s|%s|%s", group, qq, text + 5);
		}
	}
}
