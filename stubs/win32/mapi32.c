/* Stand-in for mapi32.dll (Simple MAPI) under Mono on Linux (native, built into bin/ as libmapi32.so).
 * Holds only MAPISendMail, which does the mail program's part plainly: the message with its
 * recipients and attachments is written as an .eml file into the outbox folder $MAPI_OUTBOX (default
 * $TMPDIR/mail, the folder the SMTP stand-in stores into). There is no compose window here, so
 * MAPI_DIALOG sends the message as it is. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>

#define SUCCESS_SUCCESS 0
#define MAPI_E_FAILURE 2
#define MAPI_E_ATTACHMENT_NOT_FOUND 11
#define MAPI_E_BAD_RECIPTYPE 15

typedef struct {
	uint32_t ulReserved, ulRecipClass;
	char *lpszName, *lpszAddress;
	uint32_t ulEIDSize;
	void *lpEntryID;
} MapiRecipDesc;

typedef struct {
	uint32_t ulReserved, flFlags, nPosition;
	char *lpszPathName, *lpszFileName;
	void *lpFileType;
} MapiFileDesc;

typedef struct {
	uint32_t ulReserved;
	char *lpszSubject, *lpszNoteText, *lpszMessageType, *lpszDateReceived, *lpszConversationID;
	uint32_t flFlags;
	MapiRecipDesc *lpOriginator;
	uint32_t nRecipCount;
	MapiRecipDesc *lpRecips;
	uint32_t nFileCount;
	MapiFileDesc *lpFiles;
} MapiMessage;

static const char b64[] = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/";

static void base64(FILE *out, const unsigned char *data, size_t len, int wrap)
{
	size_t i;
	for (i = 0; i < len; i += 3) {
		unsigned v = data[i] << 16 | (i + 1 < len ? data[i + 1] << 8 : 0) | (i + 2 < len ? data[i + 2] : 0);
		fprintf(out, "%c%c%c%c", b64[v >> 18], b64[(v >> 12) & 63], i + 1 < len ? b64[(v >> 6) & 63] : '=',
			i + 2 < len ? b64[v & 63] : '=');
		if (wrap && (i / 3 + 1) % 19 == 0)
			fputs("\r\n", out);
	}
	if (wrap)
		fputs("\r\n", out);
}

/* "SMTP:a@b" or a plain address; without an address the name is the address */
static const char *address(const MapiRecipDesc *r)
{
	const char *a = r->lpszAddress && *r->lpszAddress ? r->lpszAddress : r->lpszName ? r->lpszName : "";
	return strncasecmp(a, "SMTP:", 5) == 0 ? a + 5 : a;
}

static void header(FILE *out, const char *name, const MapiMessage *m, uint32_t cls)
{
	uint32_t i;
	int n = 0;
	for (i = 0; i < m->nRecipCount; i++)
		if (m->lpRecips[i].ulRecipClass == cls)
			fprintf(out, "%s<%s>", n++ ? ", " : name, address(&m->lpRecips[i]));
	if (n)
		fputs("\r\n", out);
}

uint32_t MAPISendMail(void *session, void *uiParam, MapiMessage *m, uint32_t flags, uint32_t reserved)
{
	char dir[4096], tmp[4210], eml[4200], date[64];
	static int count;
	const char *outbox = getenv("MAPI_OUTBOX"), *text;
	time_t now = time(NULL);
	uint32_t i;
	FILE *out;

	for (i = 0; i < m->nRecipCount; i++)
		if (m->lpRecips[i].ulRecipClass < 1 || m->lpRecips[i].ulRecipClass > 3)
			return MAPI_E_BAD_RECIPTYPE;
	for (i = 0; i < m->nFileCount; i++)
		if (!m->lpFiles[i].lpszPathName || access(m->lpFiles[i].lpszPathName, R_OK) != 0)
			return MAPI_E_ATTACHMENT_NOT_FOUND;
	if (outbox && *outbox)
		snprintf(dir, sizeof dir, "%s", outbox);
	else
		snprintf(dir, sizeof dir, "%s/mail", getenv("TMPDIR") ? getenv("TMPDIR") : "/tmp");
	mkdir(dir, 0777);
	strftime(date, sizeof date, "%Y%m%d-%H%M%S", localtime(&now));
	snprintf(eml, sizeof eml, "%s/%s-mapi-%d-%d.eml", dir, date, (int)getpid(), ++count);
	snprintf(tmp, sizeof tmp, "%s.tmp", eml);
	if (!(out = fopen(tmp, "wb")))
		return MAPI_E_FAILURE;

	if (m->lpOriginator)
		fprintf(out, "X-Sender: %s\r\n", address(m->lpOriginator));
	for (i = 0; i < m->nRecipCount; i++)
		fprintf(out, "X-Receiver: %s\r\n", address(&m->lpRecips[i]));
	if (m->lpOriginator)
		fprintf(out, "From: <%s>\r\n", address(m->lpOriginator));
	header(out, "To: ", m, 1);
	header(out, "Cc: ", m, 2);
	fputs("Subject: =?utf-8?B?", out);
	text = m->lpszSubject ? m->lpszSubject : "";
	base64(out, (const unsigned char *)text, strlen(text), 0);
	strftime(date, sizeof date, "%a, %d %b %Y %H:%M:%S %z", localtime(&now));
	fprintf(out, "?=\r\nDate: %s\r\nMIME-Version: 1.0\r\n", date);
	fprintf(out, "Content-Type: multipart/mixed; boundary=\"mapi32-%ld\"\r\n\r\n", (long)now);
	fprintf(out, "--mapi32-%ld\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Transfer-Encoding: base64\r\n\r\n", (long)now);
	text = m->lpszNoteText ? m->lpszNoteText : "";
	base64(out, (const unsigned char *)text, strlen(text), 1);
	for (i = 0; i < m->nFileCount; i++) {
		const MapiFileDesc *f = &m->lpFiles[i];
		const char *name = f->lpszFileName && *f->lpszFileName ? f->lpszFileName : strrchr(f->lpszPathName, '/') ? strrchr(f->lpszPathName, '/') + 1 : f->lpszPathName;
		FILE *in = fopen(f->lpszPathName, "rb");
		unsigned char *data = NULL;
		size_t len = 0, got;
		unsigned char buf[65536];
		if (!in) {
			fclose(out);
			unlink(tmp);
			return MAPI_E_ATTACHMENT_NOT_FOUND;
		}
		while ((got = fread(buf, 1, sizeof buf, in)) > 0) {
			data = realloc(data, len + got);
			memcpy(data + len, buf, got);
			len += got;
		}
		fclose(in);
		fprintf(out, "--mapi32-%ld\r\nContent-Type: application/octet-stream; name=\"%s\"\r\n"
			"Content-Transfer-Encoding: base64\r\nContent-Disposition: attachment; filename=\"%s\"\r\n\r\n", (long)now, name, name);
		base64(out, data, len, 1);
		free(data);
	}
	fprintf(out, "--mapi32-%ld--\r\n", (long)now);
	if (fclose(out) != 0 || rename(tmp, eml) != 0) {
		unlink(tmp);
		return MAPI_E_FAILURE;
	}
	return SUCCESS_SUCCESS;
}
