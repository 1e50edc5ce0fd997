/*
 * Registers every AutoMapper map from the SDK and data-layer models to the REST DTOs in one call
 * to the static Mapper. Configure has to run before any code maps through that static Mapper.
 * Members marked Ignore are not filled by the map and keep whatever default the DTO gives them.
 * Two source types feed IssuedInvoiceDTO: the plain invoice ignores its bank fields, while the
 * expanded invoice copies Swift, Iban, account number, bank name and bank code from
 * MyCompanyDocumentAddress.
 */
using AutoMapper;
using Doklad.PCL.DAL.Models;
using IdokladSdk.ApiModels;
using IdokladSdk.ApiModels.BaseModels;
using IdokladSdk.ApiModels.ReadOnlyEntites;

namespace BRAVIRA.RESTApi
{
    /// <summary>
    /// Holds only the startup hook; it keeps no state of its own, and the maps live in the static
    /// Mapper configuration.
    /// </summary>
    public static class MapperConfiguration
    {
        /// <summary>
        /// Builds the whole configuration in one pass, so a map for a new model type belongs inside
        /// this lambda. Calling Initialize again rebuilds the static configuration rather than
        /// adding to it.
        /// </summary>
        public static void Configure()
        {
            // Every CreateMap call in this lambda goes into the same configuration object.
            Mapper.Initialize(cfg =>
            {
                //Agenda
                cfg.CreateMap<Agenda, AgendaDTO>()
                    .ForMember(dest => dest.Contact, opt => opt.Ignore());

                // This is an open generic map, so the type arguments are bound only at map time.
                // For example, a RowsResultWrapper of Contact can be mapped to DataDTO of
                // ContactDTO, with the Contact map below handling the element type.
                cfg.CreateMap(typeof(RowsResultWrapper<>), typeof(DataDTO<>));

                //Contact
                cfg.CreateMap<Contact, ContactDTO>()
                    .ForMember(dest => dest.Country, opt => opt.Ignore());

                //BankAccount
                cfg.CreateMap<BankAccount, BankAccountDTO>();

                //AgendaSummary
                cfg.CreateMap<AgendaSummary, AgendaSummaryDTO>();

                //Bank
                cfg.CreateMap<Bank, BankDTO>();

                //Country
                cfg.CreateMap<Country, CountryDTO>();

                //Currency
                cfg.CreateMap<Currency, CurrencyDTO>();

                //PaymentOption
                cfg.CreateMap<PaymentOption, PaymentOptionDTO>();

                //ConstantSymbol
                cfg.CreateMap<ConstantSymbol, ConstantSymbolDTO>();

                //DocumentAddressApiModel
                cfg.CreateMap<DocumentAddress, DocumentAddressApiModelDTO>();

                //ContactApiModelExpand
                cfg.CreateMap<ContactExpand, ContactApiModelExpandDTO>()
                    .ForMember(dest => dest.NickName, opt => opt.MapFrom(src => src.CompanyName));

                //IssuedInvoice
                cfg.CreateMap<IssuedInvoice, IssuedInvoiceDTO>()
                .ForMember(dest => dest.DiscountPercentage, opt => opt.MapFrom(src => src.Discount))
                .ForMember(dest => dest.Currency, opt => opt.Ignore())
                .ForMember(dest => dest.PaymentOption, opt => opt.Ignore())
                .ForMember(dest => dest.ConstantSymbol, opt => opt.Ignore())
                .ForMember(dest => dest.Purchaser, opt => opt.Ignore())
                .ForMember(dest => dest.MyCompanyDocumentAddress, opt => opt.Ignore())
                .ForMember(dest => dest.PurchaserDocumentAddress, opt => opt.Ignore())
                .ForMember(dest => dest.Swift, opt => opt.Ignore())
                .ForMember(dest => dest.Iban, opt => opt.Ignore())
                .ForMember(dest => dest.AccountNumber, opt => opt.Ignore())
                .ForMember(dest => dest.BankName, opt => opt.Ignore())
                .ForMember(dest => dest.BankNumberCode, opt => opt.Ignore())
                .ForMember(dest => dest.BankId, opt => opt.Ignore())
                .ForMember(dest => dest.LanguageCode, opt => opt.Ignore())
                .ForMember(dest => dest.IsVisible, opt => opt.Ignore());

                //IssuedInvoiceItem
                cfg.CreateMap<IssuedInvoiceItem, IssuedInvoiceItemDTO>()
                    .ForMember(dest => dest.Links, opt => opt.Ignore());

                //IssuedInvoiceExpand
                cfg.CreateMap<IssuedInvoiceExpand, IssuedInvoiceDTO>()
                    .ForMember(dest => dest.DiscountPercentage, opt => opt.MapFrom(src => src.Discount))
                    .ForMember(dest => dest.Swift, opt => opt.MapFrom(src => src.MyCompanyDocumentAddress.Swift))
                    .ForMember(dest => dest.Iban, opt => opt.MapFrom(src => src.MyCompanyDocumentAddress.Iban))
                    .ForMember(dest => dest.AccountNumber, opt => opt.MapFrom(src => src.MyCompanyDocumentAddress.AccountNumber))
                    .ForMember(dest => dest.BankName, opt => opt.MapFrom(src => src.MyCompanyDocumentAddress.Bank))
                    .ForMember(dest => dest.BankNumberCode, opt => opt.MapFrom(src => src.MyCompanyDocumentAddress.BankNumberCode))
                    .ForMember(dest => dest.BankId, opt => opt.Ignore())
                    .ForMember(dest => dest.LanguageCode, opt => opt.Ignore())
                    .ForMember(dest => dest.IsVisible, opt => opt.Ignore());
            });
        }
    }
}
