/*
 * wpcap.c - a stand-in for WinPcap's wpcap.dll on Linux.
 *
 * WinPcap.dll calls wpcap.dll through P/Invoke. On Linux, Mono maps wpcap.dll to
 * the library built from this file (see WinPcap.dll.config), which sits on Debian's libpcap:
 * every call it does not define here (pcap_compile, pcap_setfilter, pcap_datalink, ...) resolves
 * from libpcap itself. Defined here are the calls that libpcap lacks or shapes differently:
 *
 *   pcap_createsrcstr, pcap_open   WinPcap's calls; a local interface is opened with
 *                                  pcap_open_live, non-blocking (see pcap_next_ex).
 *   pcap_close                     forgets the handle's read timeout, then closes it.
 *   pcap_findalldevs(_ex)          lists network adapters only, as wpcap.dll does: libpcap's
 *                                  pseudo-devices (any, nflog, dbus, bluetooth, usbmon...) and
 *                                  its AF_PACKET link-layer addresses are left out, and an
 *                                  adapter without a description is described by its name.
 *   pcap_next_ex                   returns 0 when no packet came within the read timeout, as
 *                                  wpcap.dll does (libpcap 1.10 blocks until a packet comes), and
 *                                  hands back wpcap.dll's packet header (a timeval of two 32-bit
 *                                  ints), not libpcap's (two longs).
 *
 * Built by WinPcap/WinPcap.csproj: gcc -shared -fPIC -o libwpcap.so wpcap.c -lpcap -ldl -lpthread
 */
#define _GNU_SOURCE
/* wpcap.dll's pcap_findalldevs_ex takes other arguments than libpcap's prototype. */
#define pcap_findalldevs_ex libpcap_findalldevs_ex
#include <pcap/pcap.h>
#undef pcap_findalldevs_ex
#include <dlfcn.h>
#include <net/if.h>
#include <poll.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>

/* wpcap.dll's packet header, as WinPcap's NativeMethods.pcap_pkthdr reads it. */
struct wpcap_pkthdr
{
	int32_t tv_sec;
	int32_t tv_usec;
	uint32_t caplen;
	uint32_t len;
};

/* Each handle pcap_open made, with its read timeout. */
struct wpcap_handle
{
	pcap_t *p;
	int read_timeout;
	struct wpcap_handle *next;
};

static struct wpcap_handle *handles;
static pthread_mutex_t handles_lock = PTHREAD_MUTEX_INITIALIZER;

/* Valid until the next pcap_next_ex call on the same thread (one capture thread per handle). */
static __thread struct wpcap_pkthdr wpcap_header;

int pcap_createsrcstr(char *source, int type, const char *host, const char *port, const char *name, char *errbuf)
{
	if (type != PCAP_SRC_IFLOCAL)
	{
		snprintf(errbuf, PCAP_ERRBUF_SIZE, "Only local interfaces are supported.");
		return -1;
	}
	snprintf(source, PCAP_BUF_SIZE, "%s%s", PCAP_SRC_IF_STRING, name);
	return 0;
}

pcap_t *pcap_open(const char *source, int snaplen, int flags, int read_timeout, struct pcap_rmtauth *auth, char *errbuf)
{
	struct wpcap_handle *h;
	pcap_t *p;

	if (strncmp(source, PCAP_SRC_IF_STRING, strlen(PCAP_SRC_IF_STRING)) == 0)
	{
		source += strlen(PCAP_SRC_IF_STRING);
	}
	p = pcap_open_live(source, snaplen, flags & PCAP_OPENFLAG_PROMISCUOUS, read_timeout, errbuf);
	if (p != NULL && pcap_setnonblock(p, 1, errbuf) == 0)
	{
		h = malloc(sizeof(struct wpcap_handle));
		h->p = p;
		h->read_timeout = read_timeout;
		pthread_mutex_lock(&handles_lock);
		h->next = handles;
		handles = h;
		pthread_mutex_unlock(&handles_lock);
	}
	else if (p != NULL)
	{
		pcap_close(p);
		p = NULL;
	}
	return p;
}

void pcap_close(pcap_t *p)
{
	void (*libpcap_close)(pcap_t *) = dlsym(RTLD_NEXT, "pcap_close");
	struct wpcap_handle **h;

	pthread_mutex_lock(&handles_lock);
	for (h = &handles; *h != NULL; h = &(*h)->next)
	{
		if ((*h)->p == p)
		{
			struct wpcap_handle *found = *h;
			*h = found->next;
			free(found);
			break;
		}
	}
	pthread_mutex_unlock(&handles_lock);
	libpcap_close(p);
}

int pcap_findalldevs(pcap_if_t **alldevs, char *errbuf)
{
	int (*findalldevs)(pcap_if_t **, char *) = dlsym(RTLD_NEXT, "pcap_findalldevs");
	pcap_if_t **dev;
	int retVal = findalldevs(alldevs, errbuf);

	for (dev = alldevs; retVal == 0 && *dev != NULL;)
	{
		pcap_if_t *d = *dev;
		pcap_addr_t **addr = &d->addresses;

		if (if_nametoindex(d->name) == 0)
		{
			/* Not a network interface: unlink it and let libpcap free it. */
			*dev = d->next;
			d->next = NULL;
			pcap_freealldevs(d);
			continue;
		}
		while (*addr != NULL)
		{
			pcap_addr_t *a = *addr;
			if (a->addr != NULL && a->addr->sa_family == AF_PACKET)
			{
				*addr = a->next;
				free(a->addr);
				free(a->netmask);
				free(a->broadaddr);
				free(a->dstaddr);
				free(a);
			}
			else
			{
				addr = &a->next;
			}
		}
		if (d->description == NULL)
		{
			d->description = strdup(d->name);
		}
		dev = &d->next;
	}
	return retVal;
}

/* WinPcap 3.0's form, as NativeMethods declares it; only the local host is listed. */
int pcap_findalldevs_ex(const char *host, const char *port, void *sockctrl, struct pcap_rmtauth *auth, pcap_if_t **alldevs, char *errbuf)
{
	if (host != NULL)
	{
		snprintf(errbuf, PCAP_ERRBUF_SIZE, "Only local interfaces are supported.");
		return -1;
	}
	return pcap_findalldevs(alldevs, errbuf);
}

int pcap_next_ex(pcap_t *p, struct pcap_pkthdr **header, const u_char **data)
{
	int (*next_ex)(pcap_t *, struct pcap_pkthdr **, const u_char **) = dlsym(RTLD_NEXT, "pcap_next_ex");
	struct pcap_pkthdr *hdr;
	struct pollfd fd = { pcap_get_selectable_fd(p), POLLIN, 0 };
	struct wpcap_handle *h;
	int read_timeout = -1;
	int retVal = next_ex(p, &hdr, data);

	if (retVal == 0)
	{
		pthread_mutex_lock(&handles_lock);
		for (h = handles; h != NULL && h->p != p; h = h->next);
		if (h != NULL)
		{
			read_timeout = h->read_timeout;
		}
		pthread_mutex_unlock(&handles_lock);
		if (poll(&fd, 1, read_timeout) > 0)
		{
			retVal = next_ex(p, &hdr, data);
		}
	}
	if (retVal == 1)
	{
		wpcap_header.tv_sec = (int32_t)hdr->ts.tv_sec;
		wpcap_header.tv_usec = (int32_t)hdr->ts.tv_usec;
		wpcap_header.caplen = hdr->caplen;
		wpcap_header.len = hdr->len;
		*header = (struct pcap_pkthdr *)&wpcap_header;
	}
	return retVal;
}
