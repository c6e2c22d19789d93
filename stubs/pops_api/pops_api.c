/* Stand-in for the native online-services client library (pops_api) that PopsApiWrapper imports; no network. */
#include <pthread.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define N 256
#define S(x) ((x) ? (x) : "")
typedef void (*LogFn)(void *userData, void *ctx, const char *message);
typedef struct {
	char GameName[N], GameVersion[N], UserName[N], Password[N], Universe[N], UniverseID[N];
	LogFn logger;
	void *pUserData;
	unsigned char SandboxEnabled, TelemetryEnabled;
	int RetryAttempts;
	unsigned char TestmodeEnabled, AnonymousEnabled;
} POPS_SConfig;
typedef struct {
	void *(*Open)(const char *filename, const char *mode);
	uint64_t (*Read)(void *dest, uint64_t size, uint64_t count, void *file);
	uint64_t (*Write)(const void *src, uint64_t size, uint64_t count, void *file);
	int (*Seek)(void *file, uint64_t offset, int origin);
	uint64_t (*Tell)(void *file);
	int (*Close)(void *file);
} POPS_SFileIO;
typedef struct {
	char Email[N], Password[N], Source[N], Referer[N], SourceService[N], Campaign[N], Medium[N], Channel[N], Language[N],
		Country[N], DateOfBirth[N], FirstName[N], LastName[N], AddressLine1[N], AddressLine2[N], City[N], State[N],
		ZipCode[N], Phone[N], EmailTemplate[N], LandingUrl[N], RefererAccount[N];
} POPS_SCreateAccountDesc;
typedef struct { char DeviceId[N], IdType[N], SourceService[N]; } POPS_SCreateShadowAccountDesc;
typedef struct { char Key[128], Value[128]; } POPS_STelemetryData;
typedef struct { const char *message; unsigned char success; const char *etag; } POPS_SResult;
typedef struct { const char *url, *raw, *version, *message; unsigned char success; } POPS_SFetchLegalDocumentResult;
typedef void (*ResultFn)(void *ctx, void *userData, const POPS_SResult *result);
typedef void (*LegalFn)(void *ctx, void *userData, const POPS_SFetchLegalDocumentResult *result);

typedef struct { char kind, name[N], secret[N], guid[40], token[40]; } Account; /* kind 'E': email/password, 'S': device id/id type */
typedef struct Pending { struct Pending *next; void *ud; ResultFn fn; LegalFn legal; unsigned char ok; char msg[600], url[600], raw[1200], ver[N]; } Pending;
typedef struct {
	POPS_SConfig conf;
	POPS_SFileIO io;
	char path[4096];
	Account *acc;
	int count, session;
	unsigned serial;
	pthread_mutex_t lock;
	Pending *head, **tail;
} Ctx;

static void say(Ctx *c, const char *fmt, ...)
{
	char line[2048];
	va_list ap;
	va_start(ap, fmt);
	vsnprintf(line, sizeof line, fmt, ap);
	va_end(ap);
	if (c->conf.logger) c->conf.logger(c->conf.pUserData, c, line);
}

/* Results wait in the queue until POPS_RunCallbacks hands them over on the caller's thread. */
static Pending *result(void *ud, unsigned char ok, const char *fmt, ...)
{
	Pending *p = calloc(1, sizeof *p);
	va_list ap;
	va_start(ap, fmt);
	vsnprintf(p->msg, sizeof p->msg, fmt, ap);
	va_end(ap);
	p->ud = ud;
	p->ok = ok;
	return p;
}

static void enqueue(Ctx *c, Pending *p, ResultFn fn)
{
	p->fn = fn;
	pthread_mutex_lock(&c->lock);
	*c->tail = p;
	c->tail = &p->next;
	pthread_mutex_unlock(&c->lock);
}

static void make_id(char *out, const char *text, uint64_t salt)
{
	uint64_t h = 14695981039346656037ULL ^ salt, g;
	for (const char *s = text; *s; s++) h = (h ^ (unsigned char)*s) * 1099511628211ULL;
	g = (h ^ salt ^ 0x9e3779b97f4a7c15ULL) * 1099511628211ULL;
	sprintf(out, "%08llx-%04llx-%04llx-%04llx-%012llx", (unsigned long long)(h >> 32), (unsigned long long)(h >> 16 & 0xffff),
		(unsigned long long)(h & 0xffff), (unsigned long long)(g >> 48), (unsigned long long)(g & 0xffffffffffffULL));
}

static Account *find(Ctx *c, char kind, const char *name)
{
	for (int i = 0; i < c->count; i++)
		if (c->acc[i].kind == kind && !strcmp(c->acc[i].name, name)) return &c->acc[i];
	return NULL;
}

static Account *add(Ctx *c, char kind, const char *name, const char *secret)
{
	c->acc = realloc(c->acc, ++c->count * sizeof *c->acc);
	Account *a = memset(&c->acc[c->count - 1], 0, sizeof *a);
	char key[N + 2];
	a->kind = kind;
	snprintf(a->name, N, "%s", name);
	snprintf(a->secret, N, "%s", secret);
	snprintf(key, sizeof key, "%c:%s", kind, name);
	make_id(a->guid, key, 0);
	return a;
}

/* The accounts file: one line per account, kind, name, secret, guid and last auth token split by tabs. */
static void save(Ctx *c)
{
	char line[1024];
	void *f = c->io.Open(c->path, "wb");
	if (!f) return;
	for (int i = 0; i < c->count; i++) {
		Account *a = &c->acc[i];
		int len = snprintf(line, sizeof line, "%c\t%s\t%s\t%s\t%s\n", a->kind, a->name, a->secret, a->guid, a->token);
		c->io.Write(line, 1, len, f);
	}
	c->io.Close(f);
}

static void load(Ctx *c)
{
	void *f = c->io.Open(c->path, "rwb+");
	if (!f) return;
	c->io.Seek(f, 0, 2);
	uint64_t size = c->io.Tell(f);
	c->io.Seek(f, 0, 0);
	char *buf = calloc(size + 1, 1), *rest = buf, *line;
	c->io.Read(buf, 1, size, f);
	c->io.Close(f);
	while ((line = strsep(&rest, "\n")) && *line) {
		char *kind = strsep(&line, "\t"), *name = strsep(&line, "\t"), *secret = strsep(&line, "\t");
		Account *a = add(c, *kind, name, secret);
		snprintf(a->guid, sizeof a->guid, "%s", strsep(&line, "\t"));
		snprintf(a->token, sizeof a->token, "%s", S(line));
	}
	free(buf);
}

static Pending *open_session(Ctx *c, Account *a, void *ud)
{
	make_id(a->token, a->guid, (uint64_t)time(NULL) << 20 ^ ++c->serial);
	c->session = (int)(a - c->acc);
	save(c);
	return result(ud, 1, "Logged in as %s", a->guid);
}

Ctx *POPS_Initialize(const POPS_SConfig *conf)
{
	Ctx *c = calloc(1, sizeof *c);
	const char *dir = getenv("GAME_DATA_PATH");
	c->conf = *conf;
	c->session = -1;
	c->tail = &c->head;
	pthread_mutex_init(&c->lock, NULL);
	snprintf(c->path, sizeof c->path, "%s%spops_accounts.txt", dir && *dir ? dir : "", dir && *dir ? "/" : "");
	say(c, "POPS_Initialize: %s %s, universe %s%s", c->conf.GameName, c->conf.GameVersion, c->conf.Universe,
		c->conf.SandboxEnabled ? ", sandbox" : "");
	return c;
}

void POPS_SetFileIO(Ctx *c, const POPS_SFileIO *io)
{
	c->io = *io;
	load(c);
	say(c, "POPS_SetFileIO: %d account(s) in %s", c->count, c->path);
}

void POPS_RunCallbacks(Ctx *c)
{
	int n = 0;
	pthread_mutex_lock(&c->lock);
	Pending *p = c->head, *next;
	c->head = NULL;
	c->tail = &c->head;
	pthread_mutex_unlock(&c->lock);
	for (; p; p = next, n++) {
		POPS_SResult r = { p->msg, p->ok, NULL };
		POPS_SFetchLegalDocumentResult d = { p->url, p->raw, p->ver, p->msg, p->ok };
		next = p->next;
		if (p->legal) p->legal(c, p->ud, &d);
		else p->fn(c, p->ud, &r);
		free(p);
	}
	if (n) say(c, "POPS_RunCallbacks: delivered %d result(s)", n);
}

void POPS_Shutdown(Ctx *c)
{
	say(c, "POPS_Shutdown");
	for (Pending *p = c->head, *next; p; p = next) {
		next = p->next;
		free(p);
	}
	pthread_mutex_destroy(&c->lock);
	free(c->acc);
	free(c);
}

void POPS_AccountCreate(Ctx *c, const POPS_SCreateAccountDesc *d, void *ud, ResultFn fn)
{
	say(c, "POPS_AccountCreate: %s", d->Email);
	if (!*d->Email || !*d->Password) {
		enqueue(c, result(ud, 0, "An email and a password are needed"), fn);
		return;
	}
	if (find(c, 'E', d->Email)) {
		enqueue(c, result(ud, 0, "An account with the email %s already exists", d->Email), fn);
		return;
	}
	add(c, 'E', d->Email, d->Password);
	save(c);
	enqueue(c, result(ud, 1, "Account %s created", d->Email), fn);
}

void POPS_AccountCreateShadow(Ctx *c, const POPS_SCreateShadowAccountDesc *d, void *ud, ResultFn fn)
{
	char key[2 * N];
	snprintf(key, sizeof key, "%s/%s", d->IdType, d->DeviceId);
	say(c, "POPS_AccountCreateShadow: %s", key);
	if (!*d->DeviceId) {
		enqueue(c, result(ud, 0, "A device id is needed"), fn);
		return;
	}
	if (find(c, 'S', key)) {
		enqueue(c, result(ud, 0, "A shadow account for device %s already exists", key), fn);
		return;
	}
	add(c, 'S', key, "");
	save(c);
	enqueue(c, result(ud, 1, "Shadow account %s created", key), fn);
}

void POPS_AccountLogIn(Ctx *c, const char *email, const char *password, void *ud, ResultFn fn)
{
	Account *a = find(c, 'E', S(email));
	say(c, "POPS_AccountLogIn: %s", S(email));
	enqueue(c, a && !strcmp(a->secret, S(password)) ? open_session(c, a, ud) : result(ud, 0, "Wrong email or password for %s", S(email)), fn);
}

void POPS_AccountLogInWithAuthToken(Ctx *c, const char *token, void *ud, ResultFn fn)
{
	say(c, "POPS_AccountLogInWithAuthToken: %s", S(token));
	Account *a = NULL;
	for (int i = 0; i < c->count; i++)
		if (*S(token) && !strcmp(c->acc[i].token, token)) a = &c->acc[i];
	enqueue(c, a ? open_session(c, a, ud) : result(ud, 0, "Unknown auth token %s", S(token)), fn);
}

void POPS_AccountLogInShadow(Ctx *c, const char *deviceId, const char *idType, void *ud, ResultFn fn)
{
	char key[2 * N];
	snprintf(key, sizeof key, "%s/%s", S(idType), S(deviceId));
	Account *a = find(c, 'S', key);
	say(c, "POPS_AccountLogInShadow: %s", key);
	enqueue(c, a ? open_session(c, a, ud) : result(ud, 0, "No shadow account for device %s", key), fn);
}

/* Both copy out an empty string when no session is open. */
void POPS_AccountGetGuid(Ctx *c, char *out)
{
	strcpy(out, c->session < 0 ? "" : c->acc[c->session].guid);
	say(c, "POPS_AccountGetGuid: %s", c->session < 0 ? "not logged in" : out);
}

void POPS_TokenRetrieveCurrent(Ctx *c, char *out)
{
	strcpy(out, c->session < 0 ? "" : c->acc[c->session].token);
	say(c, "POPS_TokenRetrieveCurrent: %s", c->session < 0 ? "not logged in" : "ok");
}

void POPS_FetchLegalDocument(Ctx *c, const char *localization, const char *platform, const char *document, const char *version,
	void *ud, LegalFn fn)
{
	static const char *docs[][2] = { { "privacy", "Privacy Policy" }, { "terms", "Terms of Use" } };
	const char *v = *S(version) ? version : "1";
	Pending *p = NULL;
	say(c, "POPS_FetchLegalDocument: %s %s %s %s", S(localization), S(platform), S(document), v);
	for (int i = 0; i < 2; i++)
		if (!strcmp(S(document), docs[i][0])) {
			p = result(ud, 1, "");
			snprintf(p->url, sizeof p->url, "https://legal.example.com/%s/%s/%s/%s", S(platform), S(localization), docs[i][0], v);
			snprintf(p->raw, sizeof p->raw, "%s of %s for %s (%s), version %s.", docs[i][1], c->conf.GameName, S(platform), S(localization), v);
			snprintf(p->ver, sizeof p->ver, "%s", v);
		}
	if (!p) p = result(ud, 0, "Unknown legal document %s", S(document));
	p->legal = fn;
	enqueue(c, p, NULL);
}

void POPS_TelemetrySend(Ctx *c, const char *eventName, const POPS_STelemetryData *data, int count)
{
	char line[1800];
	int len = snprintf(line, sizeof line, "POPS_TelemetrySend: %s%s", S(eventName), c->conf.TelemetryEnabled ? "" : " (telemetry off, not sent)");
	for (int i = 0; i < count && len < (int)sizeof line; i++)
		len += snprintf(line + len, sizeof line - len, "%s %s=%s", i ? "," : ":", data[i].Key, data[i].Value);
	say(c, "%s", line);
}

/* The logged-in account's cloud files live in the data folder under cloud/<account guid>/. */
void POPS_FileStorageDelete(Ctx *c, const char *name, void *ud, ResultFn fn)
{
	char file[4096 + 2 * N];
	const char *slash = strrchr(c->path, '/');
	say(c, "POPS_FileStorageDelete: %s", S(name));
	if (c->session < 0) {
		enqueue(c, result(ud, 0, "Not logged in"), fn);
		return;
	}
	snprintf(file, sizeof file, "%.*scloud/%s/%s", slash ? (int)(slash - c->path + 1) : 0, c->path, c->acc[c->session].guid, S(name));
	enqueue(c, remove(file) ? result(ud, 0, "No cloud file %s", S(name)) : result(ud, 1, "Cloud file %s deleted", S(name)), fn);
}
