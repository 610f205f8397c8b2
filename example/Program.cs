using Biding.Database.DTO;
using Biding.Database.Example;
using Biding.Database.Service;
using Microsoft.Extensions.DependencyInjection;

// The host's start: join the library, migrate and seed, then two jobs through the services.
using var provider = ExampleHost.BuildServices(ExampleHost.ConnectionString(args));
ExampleHost.Prepare(provider);

using var scope = provider.CreateScope();
var publishers = scope.ServiceProvider.GetRequiredService<IPublisherService>();
var sites = scope.ServiceProvider.GetRequiredService<ISiteService>();

var stamp = DateTime.Now.ToString("yyyyMMddHHmmss");
var publisher = await publishers.Create(new PublisherDTO.Request.Administrator
{
    Active = true,
    MargePercentage = 20,
    Company = new CompanyDTO.Request.Administrator { Name = "Example publisher " + stamp, City = "Paris" }
});
Console.WriteLine($"Publisher {publisher.Id}: company {publisher.Company?.Name} ({publisher.Company?.Id})");

// The site's ads.txt is checked at its own domain: this one answers on this machine.
var site = await sites.Create(new SiteDTO.Request.Administrator
{
    IdCompany = publisher.Company.Id,
    Name = "Example site " + stamp,
    Domain = "http://localhost",
    AdsTxtContent = "example.com, " + stamp + ", DIRECT"
});
Console.WriteLine($"Site {site.Id}: {site.Name} at {site.Domain}");

Console.WriteLine("Sites of the publisher, read back:");
foreach (var s in await sites.GetByPublisherId(publisher.Id))
{
    Console.WriteLine($"  {s.Id} {s.Name} {s.Domain} ads.txt={s.AdsTxt}");
}
