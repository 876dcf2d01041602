// Input masks for the Utils.Controls text boxes: each carries data-mask="inteiro|telefone|cep|cepexterior|data|cpf".
// telefone: (DD) NNNN-NNNN up to 10 digits (PopUpCadTelefone's rule), (DD) NNNNN-NNNN with 11.
(function () {
    var mascaras = { telefone: '(##) #####-####', cep: '#####-###', data: '##/##/####', cpf: '###.###.###-##' };
    function aplica(valor, mascara) {
        var d = valor.replace(/\D/g, ''), r = '', j = 0;
        for (var i = 0; i < mascara.length && j < d.length; i++) r += mascara.charAt(i) == '#' ? d.charAt(j++) : mascara.charAt(i);
        return r;
    }
    function formata(e) {
        var t = e.target, tipo = t.getAttribute && t.getAttribute('data-mask');
        if (!tipo || tipo == 'cepexterior') return;
        var m = tipo == 'telefone' && t.value.replace(/\D/g, '').length <= 10 ? '(##) ####-####' : mascaras[tipo];
        t.value = tipo == 'inteiro' ? t.value.replace(/\D/g, '') : aplica(t.value, m);
    }
    document.addEventListener('input', formata, true);
})();
