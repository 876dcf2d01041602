// Input masks for the Utils.Controls text boxes: each carries data-mask="inteiro|telefone|cep|cepexterior|data|cpf".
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
        t.value = tipo == 'inteiro' ? t.value.replace(/\D/g, '') : aplica(t.value, mascaras[tipo]);
    }
    document.addEventListener('input', formata, true);
})();
